/*
 * Decides what happens when a care worker taps clock-out on a shift. It checks a grace deadline,
 * location access, the shift's type flags or a stored signature, and then the distance from the
 * device to the client against the agency radius. Every input is read from
 * Shift_Summaries.shiftDetails_List at indexValue and from Settings, so both must already be
 * filled when the tap arrives. Inside the radius, CallServiceFinalClockOut("no") completes the
 * shift. Outside it, ShowReasonView, ShowClockOutDisableView or CallServiceFinalClockOut("yes")
 * runs. The result of each distance check is then posted as a form to the clock-out log endpoint,
 * and the reply is passed to Segment_Analytics; the outside-the-fence post is sent only with
 * internet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Utils;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using static Garsania.Resources.AppResources;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class TaskDetails_Well
    {
        /// <summary>
        /// Tap handler for clock-out. Depending on the shift and agency settings it completes the
        /// clock-out, asks for a reason, or shows the clock-out as disabled, and it logs the
        /// attempt to the server and to analytics. Everything depends on
        /// shiftDetails_List[indexValue], which must be a valid index for the current list.
        /// </summary>
        private async void Handle_ClockOut_Tapped(object sender, EventArgs e)
        {
            // The handler is async void, so the tap event does not wait for it to finish. This
            // try, with its catch and finally, deals with errors and the overlay inside the
            // handler itself. A throw at any point skips the remaining steps of the attempt but
            // does not undo a clock-out that has already completed.
            try
            {
                // The busy overlay and spinner are shown for the whole attempt and are always
                // hidden in the finally block, including after an exception.
                indicatorLayout.IsVisible = true;
                // IsRunning animates the indicator and IsVisible shows it. The finally block
                // resets both, so any new busy control set here needs a matching reset there.
                actIndicator2.IsRunning = true;
                // All three properties are set before the first await, so they stay in effect
                // through the location check, any alert and every network call of the attempt.
                actIndicator2.IsVisible = true;
                // A grace value of 0 means there is no time limit, so the location checks run at
                // once. Any other value first requires the current time to be before the shift end
                // plus that many minutes.
                if (Shift_Summaries.shiftDetails_List[indexValue].clockOutAfterMinute == 0)
                {
                    // DependencyService.Get returns the implementation registered for the
                    // interface, or null when none is registered; in that case this call throws
                    // into the outer catch. The check runs fresh on every tap, so access granted
                    // in settings counts from the next tap onward.
                    if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                    {
                        // The check returning true is handled as location access being
                        // unavailable. The worker is sent to the settings screen and no clock-out
                        // is attempted on this tap.
                        await DisplayAlert(alert_alert, alert_location, alert_ok);
                        // Once the settings screen has been opened, this handler just ends. The
                        // worker has to return and tap clock-out again to start a new attempt.
                        await DependencyService.Get<ILocSettings>().OpenSettings();
                    }
                    else
                    {
                        // Each attempt takes exactly one of three branches, in priority order: the
                        // sfcFlag shift, the adult day care shift, or a stored caregiver
                        // signature. Without any of these, only the signature error is shown.
                        if (Shift_Summaries.shiftDetails_List[indexValue].sfcFlag)
                        {
                            // Both values start at 0, and each catch below resets both. If the
                            // latitude parses and the longitude then fails, the pair becomes 0,0
                            // rather than a mix of a real latitude and a default longitude.
                            double latCient = 0, longCient = 0;
                            
                            // Parsing with the invariant culture reads the stored client
                            // coordinates the same way on every device, with a dot as the decimal
                            // mark, whatever language the phone is set to.
                            try
                            {
                                // Latitude is parsed first. When it throws, longitude is never
                                // read and both take the fallback value.
                                latCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                longCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                            }
                            catch (FormatException)
                            {
                                // Unreadable client coordinates fall back to latitude 0 and
                                // longitude 0. The distance is then measured to that point, which
                                // is normally far beyond any radius, so the attempt is treated as
                                // outside the fence.
                                latCient = 0;
                                longCient = 0;
                            }
                            catch(Exception)
                            {
                                // The general catch takes the remaining parse failures and applies
                                // the same 0,0 fallback. One example is the exception double.Parse
                                // throws for a null coordinate, which is not a FormatException.
                                latCient = 0;
                                longCient = 0;
                            }
                            
                            Position clientLocation = new Position(latCient, longCient);
                            // The device position comes from Settings and is parsed with the
                            // current culture, unlike the client coordinates. A value that cannot
                            // be parsed throws, and the outer catch records it.
                            Position postLocation = new Position(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                            // Great-circle distance in miles between the client's address and the
                            // device. It is compared directly against the agency radius, so both
                            // are taken to be in miles.
                            var doubleDist = Location.CalculateDistance(new Location(latCient, longCient), new Location(postLocation.Latitude, postLocation.Longitude), DistanceUnits.Miles);

                            double clockInRadius = 0;
                            // An empty or malformed radius is swallowed and leaves clockInRadius
                            // at 0, which sends the attempt outside the fence below.
                            try { clockInRadius = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn); }
                            catch { }
                            // The comparison is strict and both sides are in miles. If the radius
                            // is 0 because it was missing or unparseable, no distance is below it,
                            // so every attempt goes down the outside-the-fence path.
                            if (doubleDist < clockInRadius)
                            {
                                // The clock-out completes before the success log is posted. If the
                                // log call fails, EnsureSuccessStatusCode throws into the outer
                                // catch, but the clock-out is already done.
                                await CallServiceFinalClockOut("no");
                                // A new HttpClient is created for this single log post and
                                // disposed when the using block ends. It is built without a custom
                                // handler, so the default handler settings apply.
                                using (var clClockOut = new HttpClient())
                                {
                                    // The form has five fields. The key patientId carries
                                    // caregiverUUID, and the latitude and longitude are the device
                                    // position taken from Settings, not the client's address.
                                    var valuesClockOut = new List<KeyValuePair<string, string>>
                                       {
                                           new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                           new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                           new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                           new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                           new KeyValuePair<string, string>("clockInStatus", "Clock Out Success")
                                       };

                                    // FormUrlEncodedContent percent-encodes each key and value and
                                    // sends them with the application/x-www-form-urlencoded
                                    // content type.
                                    var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                    // The URL is baseUrl with the endpoint path appended as is; no
                                    // separator is added here. HttpClient's default timeout of 100
                                    // seconds applies, and the spinner stays up while the post
                                    // waits.
                                    var resClockOut = await clClockOut.PostAsync(Data.Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                    // A non-success status throws here, so the analytics call
                                    // below runs only for 2xx responses.
                                    resClockOut.EnsureSuccessStatusCode();

                                    // The reply body is read only so it can be handed to
                                    // analytics. Nothing in this handler checks what it contains.
                                    var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                    // Segment_Webservice receives the endpoint name and the reply
                                    // text, with the second and fourth arguments passed as empty
                                    // strings.
                                    Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                }
                            }
                            else
                            {
                                // Precedence: a reason view, when enabled, comes before the agency
                                // block. Only when neither is enabled is the clock-out completed
                                // with the "yes" flag.
                                if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                {
                                    // Rounded to two decimals for display, with midpoint values
                                    // rounded away from zero, so 0.125 miles becomes 0.13.
                                    doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                    // ShowReasonView receives the rounded distance and the radius
                                    // exactly as it was converted, without rounding. When the view
                                    // returns, control falls through to the failure log below,
                                    // whatever happened inside the view.
                                    await ShowReasonView(doubleDist, clockInRadius);
                                }
                                else if(Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                {
                                    // The overlay is hidden before the disabled view is shown, so
                                    // the view is not covered by the spinner. The finally block
                                    // hides it again.
                                    indicatorLayout.IsVisible = false;
                                    // Rounding happens after the comparison, so it changes only
                                    // the number shown. For example, a measured 0.504 miles
                                    // against a radius of 0.5 fails the strict test, yet it is
                                    // shown as 0.5, the same value as the radius.
                                    doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                    // The disabled view gets the same pair as the reason view: the
                                    // rounded distance and the unrounded radius.
                                    await ShowClockOutDisableView(doubleDist, clockInRadius);
                                }
                                else
                                {
                                    // The "yes" flag marks a clock-out made outside the fence with
                                    // no reason collected.
                                    await CallServiceFinalClockOut("yes");
                                }
                                // This "Clock Out Failed" log is posted for every
                                // outside-the-fence attempt, whichever of the three outcomes above
                                // ran. That includes the case where the clock-out was completed
                                // with "yes", and the case where a reason view or the disabled
                                // view is awaited first. It is skipped when there is no internet
                                // connection.
                                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                {                                    
                                    // The handler is passed to the HttpClient constructor, which
                                    // by default disposes the handler together with the client.
                                    // The using block therefore releases both.
                                    var httpClientHandler1 = new HttpClientHandler();
                                    using (var clClockOut = new HttpClient(httpClientHandler1))
                                    {
                                        // These fields match the success log field for field. The
                                        // status text is the only value that differs between the
                                        // two records a fence check can send.
                                        var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Failed")
                                        };

                                        // Each post builds its own content object from the list
                                        // just above. Nothing is shared between the success post
                                        // and the failure post.
                                        var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                        // This post runs only after the chosen outcome has
                                        // finished, including any time the worker spent in a
                                        // reason view or the disabled view.
                                        var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                        // On a non-success status the throw reaches the outer
                                        // catch after the outcome above has already run. Analytics
                                        // then records an exception event, while the outcome
                                        // itself stands.
                                        resClockOut.EnsureSuccessStatusCode();

                                        // The body is read only after a success status, because
                                        // EnsureSuccessStatusCode would have thrown first.
                                        var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                        Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                    }
                                    
                                }
                            }
                        }
                        else if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                        {
                            // Same flow as the sfcFlag branch: it parses the client position with
                            // a 0,0 fallback, measures the distance in miles, and compares it with
                            // the agency radius.
                            double latCient = 0, longCient = 0;
                            try
                            {
                                // This is the same invariant parse of the client's stored
                                // coordinates as in the sfcFlag branch. Each branch keeps its own
                                // copy of this parsing and fallback, so a change has to be made in
                                // every branch.
                                latCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                longCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                            }
                            catch (FormatException)
                            {
                                latCient = 0;
                                longCient = 0;
                            }
                            catch (Exception)
                            {
                                latCient = 0;
                                longCient = 0;
                            }
                            Position clientLocation = new Position(latCient, longCient);
                            // The device position is whatever Settings holds at the moment of the
                            // tap. This handler does not ask for a new location fix.
                            Position postLocation = new Position(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                            // For scale, 0.01 degrees of latitude is about 0.69 miles. A radius of
                            // 0.25 miles therefore allows roughly 0.0036 degrees of north-south
                            // offset between the device and the client.
                            var doubleDist = Location.CalculateDistance(new Location(latCient, longCient), new Location(postLocation.Latitude, postLocation.Longitude), DistanceUnits.Miles);

                            double clockInRadius = 0;
                            // For example, with a radius of 0.25, a measured 0.2 miles passes the
                            // strict test below, while a measured 0.25 miles does not and goes
                            // down the outside path.
                            try { clockInRadius = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn); }
                            catch { }
                            // A strict comparison in miles. A missing or unparseable radius of 0
                            // always sends the attempt outside the fence.
                            if (doubleDist < clockInRadius)
                            {
                                // The "no" flag goes with a clock-out made inside the fence. It is
                                // awaited before the log post, so the log is never sent ahead of
                                // the completion.
                                await CallServiceFinalClockOut("no");
                                var httpClientHandler6 = new HttpClientHandler();
                                // The using block disposes the client and its handler even when
                                // the post throws, because Dispose also runs when an exception
                                // leaves the block.
                                using (var clClockOut = new HttpClient(httpClientHandler6))
                                {
                                    // All twelve log posts in this handler build this five-field
                                    // list separately. A new or renamed field has to be changed in
                                    // every one of them.
                                    var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Success")
                                        };

                                    var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                    // Unlike the failure log, this post has no connectivity check
                                    // in front of it. Without a connection PostAsync throws into
                                    // the outer catch, after the completion above has already run.
                                    var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                    resClockOut.EnsureSuccessStatusCode();

                                    var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                    // The analytics call comes after both the completion and the
                                    // log post, so it always reports a clock-out that has already
                                    // finished.
                                    Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                }

                            }
                            else
                            {
                                if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                {
                                    // Two decimals of a mile is about 16 metres, so the distance
                                    // the worker sees is accurate only to that step.
                                    doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                    await ShowReasonView(doubleDist, clockInRadius);
                                }
                                else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                {
                                    indicatorLayout.IsVisible = false;
                                    // With the default to-even mode, Math.Round would show 0.125
                                    // as 0.12; AwayFromZero is what makes it 0.13.
                                    doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                    
                                    await ShowClockOutDisableView(doubleDist, clockInRadius);
                                }
                                else
                                {
                                    await CallServiceFinalClockOut("yes");
                                }
                                // The failure log is posted after any of the three outcomes, but
                                // only when the device has internet.
                                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                {                                    
                                    // A new handler and client are created for this post. The
                                    // variable name matches the one in the inside branch, which is
                                    // allowed because the two blocks are separate scopes.
                                    var httpClientHandler6 = new HttpClientHandler();
                                    using (var clClockOut = new HttpClient(httpClientHandler6))
                                    {
                                        var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Failed")
                                        };

                                        var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                        var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                        resClockOut.EnsureSuccessStatusCode();

                                        var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                        Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                    }
                                }
                            }

                        }
                        else if (!string.IsNullOrWhiteSpace(Settings.CaregiverSign))
                        {
                            // This branch is reached only when neither flag is set and a caregiver
                            // signature is stored. The geofence logic is the same as in the
                            // branches above.
                            double latCient = 0, longCient = 0;
                            
                            // A stored signature is required only on this path. The sfcFlag and
                            // adult day care branches above go to the distance check whether or
                            // not a signature exists.
                            try
                            {
                                latCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                longCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                            }
                            catch (FormatException)
                            {
                                latCient = 0;
                                longCient = 0;
                            }
                            catch (Exception)
                            {
                                latCient = 0;
                                longCient = 0;
                            }
                            Position clientLocation = new Position(latCient, longCient);
                            Position postLocation = new Position(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                            // As a worked figure for the 0,0 fallback, a device at latitude 10,
                            // longitude 0 measures about 691 miles from that point, far beyond any
                            // radius stored in miles.
                            var doubleDist = Location.CalculateDistance(new Location(latCient, longCient), new Location(postLocation.Latitude, postLocation.Longitude), DistanceUnits.Miles);

                            double clockInRadius = 0;
                            try { clockInRadius = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn); }
                            catch { }
                            // A strict comparison in miles. A radius of 0 is never met.
                            if (doubleDist < clockInRadius)
                            {
                                await CallServiceFinalClockOut("no");
                                var httpClientHandler15 = new HttpClientHandler();
                                // A new HttpClient is created for each post, as in the other
                                // branches. No client instance carries over from one tap to the
                                // next.
                                using (var clClockOut = new HttpClient(httpClientHandler15))
                                {
                                    var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Success")

                                        };

                                    var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                    // The log post is sent after CallServiceFinalClockOut has
                                    // returned. If that call throws, no success log is posted for
                                    // the attempt.
                                    var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                    resClockOut.EnsureSuccessStatusCode();

                                    var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                    Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                }

                            }
                            else
                            {
                                if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                {
                                    doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                    await ShowReasonView(doubleDist, clockInRadius);
                                }
                                else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                {
                                    // Only indicatorLayout is hidden here. actIndicator2 keeps
                                    // IsRunning and IsVisible set to true until the finally block
                                    // resets them.
                                    indicatorLayout.IsVisible = false;
                                    doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                    
                                    await ShowClockOutDisableView(doubleDist, clockInRadius);
                                }
                                else
                                {
                                    // This completion needs no worker input. The tap therefore
                                    // finishes the shift outside the fence whenever neither
                                    // clockInOutReasonView nor allowClockinOut is set.
                                    await CallServiceFinalClockOut("yes");
                                }
                                // The failure log is posted after any of the three outcomes, but
                                // only when the device has internet.
                                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                {                                    
                                    var httpClientHandler15 = new HttpClientHandler();
                                    using (var clClockOut = new HttpClient(httpClientHandler15))
                                    {
                                        var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Failed")
                                        };

                                        var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                        // The failure post is subject to the same 100-second
                                        // default timeout. Because it is awaited, the spinner and
                                        // the finally block wait for it even after the outcome
                                        // above has already been shown.
                                        var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                        resClockOut.EnsureSuccessStatusCode();

                                        var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                        Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                    }
                                }
                            }

                        }
                        else
                        {
                            // With no flag set and no stored signature, the clock-out is refused
                            // and nothing is logged to the server.
                            await DisplayAlert(alert_message, alert_taskdetailswell_signError, alert_ok);
                        }
                    }
                }
                else //after grace period
                {
                    // The deadline is the shift's end date and end time, parsed with the invariant
                    // culture, plus clockOutAfterMinute minutes. For example, toDate "03/14/2024"
                    // with endTime "17:00" and 30 minutes gives 17:30. A value that cannot be
                    // parsed throws here, and the outer catch records it.
                    DateTime shiftEndTime = DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].toDate + " " + Shift_Summaries.shiftDetails_List[indexValue].endTime, CultureInfo.InvariantCulture).AddMinutes(Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].clockOutAfterMinute));
                    // While now is before the deadline, the same three-way branch as the
                    // zero-grace path runs. Once the deadline has passed, the worker only sees the
                    // past-shift alert and nothing is posted.
                    if (shiftEndTime > DateTime.Now.ToLocalTime())
                    {
                        // The deadline test above is strict, so a deadline equal to the current
                        // time already counts as past. DateTime.Now is already local, so
                        // ToLocalTime leaves it unchanged, and the two values are compared by
                        // clock time alone. A negative clockOutAfterMinute also takes this path
                        // and moves the deadline earlier: -15 with an end time of 17:00 gives
                        // 16:45.
                        if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                        {
                            // Location access is checked only after the deadline test. A past
                            // shift therefore gets the past-shift alert even when location access
                            // is unavailable.
                            await DisplayAlert(alert_alert, alert_location, alert_ok);
                            // Awaiting OpenSettings keeps the overlay up until that call returns.
                            // The finally block then hides it.
                            await DependencyService.Get<ILocSettings>().OpenSettings();
                        }
                        else
                        {
                            // Same three-way branch as the zero-grace path, reached only while the
                            // deadline has not passed.
                            if (Shift_Summaries.shiftDetails_List[indexValue].sfcFlag)
                            {
                                // From here on, the sfcFlag flow repeats the zero-grace copy step
                                // for step. The only added condition is the deadline test that was
                                // passed above.
                                double latCient = 0, longCient = 0;
                                
                                try
                                {
                                    latCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                    longCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                    latCient = 0;
                                    longCient = 0;
                                }
                                catch (Exception)
                                {
                                    latCient = 0;
                                    longCient = 0;
                                }
                                Position clientLocation = new Position(latCient, longCient);
                                Position postLocation = new Position(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                                var doubleDist = Location.CalculateDistance(new Location(latCient, longCient), new Location(postLocation.Latitude, postLocation.Longitude), DistanceUnits.Miles);

                                double clockInRadius = 0;
                                // The radius comes from the same shift field as on the zero-grace
                                // path. The grace minutes change only when the attempt may
                                // proceed, not how far away the device may be.
                                try { clockInRadius = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn); }
                                catch { }
                                // A strict comparison in miles. A radius of 0 is never met.
                                if (doubleDist < clockInRadius)
                                {
                                    await CallServiceFinalClockOut("no");
                                    using (var clClockOut = new HttpClient())
                                    {
                                        var valuesClockOut = new List<KeyValuePair<string, string>>
                                       {
                                           new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                           new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                           new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                           new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                           new KeyValuePair<string, string>("clockInStatus", "Clock Out Success")
                                       };

                                        var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                        // This post builds its URL with Data.Constants.baseUrl, as
                                        // the other sfcFlag success post does, while the remaining
                                        // posts write Constants.baseUrl.
                                        var resClockOut = await clClockOut.PostAsync(Data.Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                        resClockOut.EnsureSuccessStatusCode();

                                        var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                        Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                    }
                                }
                                else
                                {
                                    if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                    {
                                        doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                        // As on every outside path, the reason view is handed the
                                        // rounded distance. Any text the view shows is based on
                                        // that two-decimal value.
                                        await ShowReasonView(doubleDist, clockInRadius);
                                    }
                                    else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                    {
                                        indicatorLayout.IsVisible = false;
                                        doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                        
                                        await ShowClockOutDisableView(doubleDist, clockInRadius);
                                    }
                                    else
                                    {
                                        await CallServiceFinalClockOut("yes");
                                    }
                                    // The failure log is posted after any of the three outcomes,
                                    // but only when the device has internet.
                                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                    {                                        
                                        var httpClientHandler3 = new HttpClientHandler();
                                        // The failure log inside the grace window sends the same
                                        // status text as the zero-grace one. Nothing in the posted
                                        // fields shows whether a grace deadline applied.
                                        using (var clClockOut = new HttpClient(httpClientHandler3))
                                        {
                                            var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Failed")
                                        };

                                            var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                            var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                            resClockOut.EnsureSuccessStatusCode();

                                            var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                            Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                        }
                                    }
                                }

                            }
                            else if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                            {
                                // Adult day care inside the grace window. This is the only branch
                                // that also sends analytics events for the reason and disabled
                                // outcomes.
                                double latCient = 0, longCient = 0;
                                // The client coordinates are parsed again here rather than reused,
                                // since each branch keeps its own local variables.
                                try
                                {
                                    latCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                    longCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                    latCient = 0;
                                    longCient = 0;
                                }
                                catch (Exception)
                                {
                                    latCient = 0;
                                    longCient = 0;
                                }
                                Position clientLocation = new Position(latCient, longCient);
                                Position postLocation = new Position(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                                var doubleDist = Location.CalculateDistance(new Location(latCient, longCient), new Location(postLocation.Latitude, postLocation.Longitude), DistanceUnits.Miles);

                                double clockInRadius = 0;
                                // A radius that cannot be converted leaves 0 here as well. Every
                                // adult day care attempt then goes down the outside path and sends
                                // the analytics events below.
                                try { clockInRadius = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn); }
                                catch { }
                                // A strict comparison in miles. A radius of 0 is never met.
                                if (doubleDist < clockInRadius)
                                {
                                    // Inside the fence this branch sends no Analytics.Client.Track
                                    // event. Only the log post and Segment_Webservice below record
                                    // the attempt.
                                    await CallServiceFinalClockOut("no");
                                    var httpClientHandler10 = new HttpClientHandler();
                                    using (var clClockOut = new HttpClient(httpClientHandler10))
                                    {
                                        var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Success")
                                        };

                                        var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                        var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                        resClockOut.EnsureSuccessStatusCode();

                                        var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                        Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                    }
                                }
                                else
                                {
                                    if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                    {
                                        // The event carries the unrounded distance, because
                                        // rounding happens on the next line, so analytics may show
                                        // more decimals than the reason view.
                                        Analytics.Client.Track(Settings.MobilePhone, "Clock-Out is enable with a reason", new Properties() { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "DistanceMeasured", doubleDist }, { "DistanceAgency", clockInRadius } });
                                        // For example, a measured 0.73456 miles goes into the
                                        // event above as 0.73456 and is passed to the reason view
                                        // as 0.73.
                                        doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                        await ShowReasonView(doubleDist, clockInRadius);
                                    }
                                    else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                    {
                                        // The overlay is hidden before the analytics event is
                                        // sent, so the event goes out before the disabled view
                                        // appears.
                                        indicatorLayout.IsVisible = false;
                                        // This event is also sent with the unrounded distance and
                                        // the agency radius.
                                        Analytics.Client.Track(Settings.MobilePhone, "Clock-Out is disabled from agency", new Properties() { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "DistanceMeasured", doubleDist }, { "DistanceAgency", clockInRadius } });
                                        doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                        
                                        await ShowClockOutDisableView(doubleDist, clockInRadius);
                                    }
                                    else
                                    {
                                        // Unlike the two views, completion with "yes" sends no
                                        // Track event of its own in this branch. Only the failure
                                        // log below records it.
                                        await CallServiceFinalClockOut("yes");
                                    }
                                    // The failure log is posted after any of the three outcomes,
                                    // but only when the device has internet.
                                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                    {                                        
                                        var httpClientHandler10 = new HttpClientHandler();
                                        using (var clClockOut = new HttpClient(httpClientHandler10))
                                        {
                                            var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Failed")
                                        };

                                            var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                            // The failure log posts the device position that was
                                            // used for the distance, not the rounded distance. The
                                            // server receives no distance value from this handler.
                                            var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                            resClockOut.EnsureSuccessStatusCode();

                                            var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();

                                            Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");
                                        }

                                    }
                                }

                            }
                            else if (!string.IsNullOrWhiteSpace(Settings.CaregiverSign))
                            {
                                // Signature branch inside the grace window. Its flow is the same
                                // as the zero-grace signature branch.
                                double latCient = 0, longCient = 0;
                                
                                try
                                {
                                    // This branch needs a stored signature, checked through
                                    // IsNullOrWhiteSpace, so a signature made only of spaces
                                    // counts as missing and leads to the signature error below
                                    // instead.
                                    latCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                    longCient = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                    latCient = 0;
                                    longCient = 0;
                                }
                                catch (Exception)
                                {
                                    latCient = 0;
                                    longCient = 0;
                                }
                                Position clientLocation = new Position(latCient, longCient);
                                // If the device position in Settings cannot be parsed, the attempt
                                // ends in the outer catch before any distance is measured or any
                                // clock-out is made, even though a signature is stored.
                                Position postLocation = new Position(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                                var doubleDist = Location.CalculateDistance(new Location(latCient, longCient), new Location(postLocation.Latitude, postLocation.Longitude), DistanceUnits.Miles);
                                double clockInRadius = 0;
                                try { clockInRadius = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn); }
                                catch { }
                                // A strict comparison in miles. A radius of 0 is never met.
                                if (doubleDist < clockInRadius)
                                {
                                    // The signature stored in Settings is not sent with this call
                                    // or with the log post. This handler only checks that the
                                    // signature exists.
                                    await CallServiceFinalClockOut("no");
                                    var httpClientHandler13 = new HttpClientHandler();
                                    using (var clClockOut = new HttpClient(httpClientHandler13))
                                    {
                                        var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Success")

                                        };

                                        var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                        var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                        resClockOut.EnsureSuccessStatusCode();

                                        var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();
                                        Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");

                                    }

                                }
                                else
                                {
                                    if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                    {
                                        doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                        await ShowReasonView(doubleDist, clockInRadius);
                                    }
                                    else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                    {
                                        indicatorLayout.IsVisible = false;
                                        doubleDist = Math.Round(doubleDist, 2, MidpointRounding.AwayFromZero);
                                        
                                        // The disabled view is reached only when
                                        // clockInOutReasonView is false and allowClockinOut is
                                        // true.
                                        await ShowClockOutDisableView(doubleDist, clockInRadius);
                                    }
                                    else
                                    {
                                        await CallServiceFinalClockOut("yes");
                                    }
                                    // The failure log is posted after any of the three outcomes,
                                    // but only when the device has internet.
                                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                    {                                        
                                        var httpClientHandler13 = new HttpClientHandler();
                                        using (var clClockOut = new HttpClient(httpClientHandler13))
                                        {
                                            var valuesClockOut = new List<KeyValuePair<string, string>>
                                        {
                                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                            new KeyValuePair<string, string>("latitude", postLocation.Latitude.ToString()),
                                            new KeyValuePair<string, string>("longitude", postLocation.Longitude.ToString()),
                                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                            new KeyValuePair<string, string>("clockInStatus", "Clock Out Failed")
                                        };

                                            var contentClockOut = new FormUrlEncodedContent(valuesClockOut);
                                            // The post uses the same endpoint as the success log.
                                            // Success and failure are told apart only by the
                                            // clockInStatus text in the form.
                                            var resClockOut = await clClockOut.PostAsync(Constants.baseUrl + Constants.logClockOut, contentClockOut);
                                            resClockOut.EnsureSuccessStatusCode();

                                            var responseStringClockOut = await resClockOut.Content.ReadAsStringAsync();

                                            Segment_Analytics.Segment_Webservice(Constants.logClockOut, "", responseStringClockOut, "");

                                        }
                                    }
                                }

                            }
                            else
                            {
                                // This is the same signature error as on the zero-grace path. It
                                // is reached only while the deadline has not passed, neither shift
                                // flag is set and no signature is stored.
                                await DisplayAlert(alert_message, alert_taskdetailswell_signError, alert_ok);
                            }
                        }
                    }
                    else
                    {
                        // Reached only when a grace period is set and the shift end plus grace is
                        // not later than now. The computed deadline is sent to analytics so the
                        // attempt can be matched with the shift times.
                        await DisplayAlert(alert_alert, "Past shifts cannot be completed, please contact your agency", alert_ok);
                        // The event name repeats the alert text, and shiftEndTime is sent as a
                        // DateTime. Analytics therefore receives the deadline with the grace
                        // minutes already added, not the raw end time.
                        Analytics.Client.Track(Settings.MobilePhone, "Past shifts cannot be completed, please contact your agency", new Properties() { { "User Email", Settings.Email }, { "Calculated Time", shiftEndTime } });
                    }
                }



            }
            catch (Exception err)
            {
                // Every failure from parsing, the alerts, the completion call or the log posts
                // ends here and is sent to analytics, with no message shown to the worker. This
                // line reads shiftDetails_List[indexValue] again.
                Analytics.Client.Track(Settings.MobilePhone, "Exception-Clock-Out", new Properties() { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "Exception", err }, { "ExceptionMessage", err.Message }, { "Function", "Handle_ClockOut_Tapped" } });
            }
            finally
            {
                // These run on every path, so the spinner never stays visible after the handler
                // returns.
                indicatorLayout.IsVisible = false;
                // Stopping the animation and hiding the indicator are separate properties, so both
                // are reset here, together with the overlay above.
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
            }
        }
    }
}
