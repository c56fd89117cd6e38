/*
 * Loads a care client's vital-sign history for a date range from the server and rebuilds the
 * vitals section of the wellness page from it. CallGetVitalsHistory posts the login, client, date
 * range and user type, then resets the vitals stack to its heading and buttons before it branches
 * on the HTTP status. On success it turns the readings into one point list per vital. For each
 * vital with points it appends a Syncfusion line chart with an optional threshold strip, followed
 * by a framed list of the readings. Whatever the outcome, it then hides the overlay, resets the
 * wellness, sleep, mood, pain and activity sections to their headings, and starts the six other
 * history loads for the same dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Models.OtherModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Wellness_FallRisk : ContentPage
    {
		/// <summary>
		/// The start and end dates go to the server as the caller passed them; nothing here parses
		/// or range-checks them. Because the method is async void, callers cannot await it or
		/// observe its exceptions. Anything thrown inside the try block is handled by the catch
		/// below, and the reset and follow-up loads after the try/catch run on both paths.
		/// </summary>
		private async void CallGetVitalsHistory(string startDate, string endDate)
        {
			// The overlay stays visible for the whole request. It is hidden only after the
			// try/catch, so a normal finish and a caught exception both clear it.
			overlay.IsVisible = true;
            try
			{
				// A new client is created for each call and disposed when the using block ends, so
				// the Authorization header added below applies only to this request.
				using (var client = new HttpClient())
				{
					// Request body: loginUUID comes from the stored care-client id, careClientUUID
					// from the agency entry chosen by the stored client index, and the two date
					// strings are passed through as given.
					var json = new JObject();
					json.Add("loginUUID", LocalDB.Settings.CareClientId);
					// LocalDB.Settings.indexOfClient must point at an existing entry in
					// Cruiser_Home.agencyData. Otherwise the indexer throws and control goes
					// straight to the catch, before any request is sent.
					json.Add("careClientUUID", Cruiser_Home.agencyData[LocalDB.Settings.indexOfClient].careClientUUID);
					json.Add("startDate", startDate);
					json.Add("endDate", endDate);

					// Equals is an ordinal, case-sensitive comparison. Only the exact text
					// "caregiver" sends userType "independent"; any other value, including
					// "Caregiver", sends "agency".
					if (Cruiser_Home.agencyData[LocalDB.Settings.indexOfClient].userType.Equals("caregiver"))
					{
						json.Add("userType", "independent");
					}
					else
					{
						json.Add("userType", "agency");
					}

					// The stored session id is sent as the whole Authorization value, with no
					// scheme in front of it.
					client.DefaultRequestHeaders.Add("Authorization", Garsania.LocalDB.Settings.SessionId);

					// requestAPI is used only for the analytics call. The body that is actually
					// posted is built separately from json.ToString().
					var requestAPI = JsonConvert.SerializeObject(json);

					var contentType = "application/json";
					// The URL is the base URL joined directly to the vitals-history path, with no
					// separator added here.
					var response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsVitalHistory, new StringContent(json.ToString(), Encoding.UTF8, contentType));
					// The body is read as a string whatever the status, so the raw text is
					// available to analytics and the console on failures too.
					var resJson = await response.Content.ReadAsStringAsync();
					// The body is deserialized before the status code is checked. If it is empty or
					// not JSON, obj stays null and the status branches below still run.
					var obj = TryDeserialize<JsonGetResponse_Vitals>(resJson);

					// The analytics helper receives the endpoint path, the parsed response code
					// (null when obj is null), the raw body and the serialized request, all before
					// any UI work starts.
					Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsVitalHistory, obj?.responseCode, resJson, requestAPI);

					// The vitals stack is emptied and refilled with its heading label and button
					// grid before the status is checked. Charts from an earlier date range
					// therefore disappear on every outcome, and all new content is appended after
					// these two children.
					vitals.Children.Clear();
					vitals.Children.Add(lblVital);
					vitals.Children.Add(gridVitalBtn);

					Console.WriteLine("Response1 - " + resJson);

					// Only a success status builds charts, and all chart data is read from obj.
					if (response.IsSuccessStatusCode)
					{

						// Six charts are created up front with the same size and the same
						// background and border colours from the application resources. A chart is
						// added to the page only if its vital ends up with at least one point.
						SfChart weight = new SfChart();
						weight.HeightRequest = 200;
						weight.WidthRequest = 380;
						weight.BackgroundColor = (Color)App.Current.Resources["lightCreamColor"];
						weight.AreaBorderColor = (Color)App.Current.Resources["darkBlueColor"];

						SfChart Bloodpressure = new SfChart();
						Bloodpressure.HeightRequest = 200;
						Bloodpressure.WidthRequest = 380;
						Bloodpressure.BackgroundColor = (Color)App.Current.Resources["lightCreamColor"];
						Bloodpressure.AreaBorderColor = (Color)App.Current.Resources["darkBlueColor"];

						SfChart Temp = new SfChart();
						Temp.HeightRequest = 200;
						Temp.WidthRequest = 380;
						Temp.BackgroundColor = (Color)App.Current.Resources["lightCreamColor"];
						Temp.AreaBorderColor = (Color)App.Current.Resources["darkBlueColor"];

						SfChart Pulse = new SfChart();
						Pulse.HeightRequest = 200;
						Pulse.WidthRequest = 380;
						Pulse.BackgroundColor = (Color)App.Current.Resources["lightCreamColor"];
						Pulse.AreaBorderColor = (Color)App.Current.Resources["darkBlueColor"];

						SfChart Glucose = new SfChart();
						Glucose.HeightRequest = 200;
						Glucose.WidthRequest = 380;
						Glucose.BackgroundColor = (Color)App.Current.Resources["lightCreamColor"];
						Glucose.AreaBorderColor = (Color)App.Current.Resources["darkBlueColor"];

						SfChart Respiration = new SfChart();
						Respiration.HeightRequest = 200;
						Respiration.WidthRequest = 380;
						Respiration.BackgroundColor = (Color)App.Current.Resources["lightCreamColor"];
						Respiration.AreaBorderColor = (Color)App.Current.Resources["darkBlueColor"];

						// Each chart gets its own category axis with the same title and styling.
						// The category labels are the "MMM dd" strings built for each reading
						// below, rotated 45 degrees so neighbouring dates do not overlap.
						CategoryAxis xshiftDate = new CategoryAxis()
						{
							Title = { Text = "Shift Date", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
							LabelRotationAngle = -45,
							PlotOffset = 2,
							AxisLineOffset = 2
						};

						CategoryAxis ybpShiftDate = new CategoryAxis()
						{
							LabelRotationAngle = -45,
							Title = { Text = "Shift Date", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
							PlotOffset = 2,
							AxisLineOffset = 2
						};

						CategoryAxis ytmpShiftDate = new CategoryAxis()
						{
							LabelRotationAngle = -45,
							Title = { Text = "Shift Date", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
							PlotOffset = 2,
							AxisLineOffset = 2
						};

						CategoryAxis zshiftDate = new CategoryAxis()
						{
							LabelRotationAngle = -45,
							Title = { Text = "Shift Date", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
							PlotOffset = 2,
							AxisLineOffset = 2
						};

						CategoryAxis yshiftDate = new CategoryAxis()
						{
							LabelRotationAngle = -45,
							Title = { Text = "Shift Date", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
							PlotOffset = 2,
							AxisLineOffset = 2
						};

						CategoryAxis xyshiftDate = new CategoryAxis()
						{
							LabelRotationAngle = -45,
							Title = { Text = "Shift Date", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
							PlotOffset = 2,
							AxisLineOffset = 2
						};


						// The axis variables are paired with their charts only here; their names
						// do not follow the chart each one serves.
						weight.PrimaryAxis = xshiftDate;
						Bloodpressure.PrimaryAxis = ybpShiftDate;
						Temp.PrimaryAxis = ytmpShiftDate;
						Pulse.PrimaryAxis = zshiftDate;
						Glucose.PrimaryAxis = yshiftDate;
						Respiration.PrimaryAxis = xyshiftDate;

						// All six titles share the same size and colours; only the text differs.
						weight.Title.Text = "Weight";
						weight.Title.FontSize = 20;
						weight.Title.BackgroundColor = Color.Transparent;
						weight.Title.BorderColor = Color.Transparent;
						weight.Title.TextColor = (Color)App.Current.Resources["darkBlueColor"];

						Bloodpressure.Title.Text = "Blood Pressure";
						Bloodpressure.Title.FontSize = 20;
						Bloodpressure.Title.BackgroundColor = Color.Transparent;
						Bloodpressure.Title.BorderColor = Color.Transparent;
						Bloodpressure.Title.TextColor = (Color)App.Current.Resources["darkBlueColor"];

						Temp.Title.Text = "Temperature";
						Temp.Title.FontSize = 20;
						Temp.Title.BackgroundColor = Color.Transparent;
						Temp.Title.BorderColor = Color.Transparent;
						Temp.Title.TextColor = (Color)App.Current.Resources["darkBlueColor"];

						Pulse.Title.Text = "Pulse";
						Pulse.Title.FontSize = 20;
						Pulse.Title.BackgroundColor = Color.Transparent;
						Pulse.Title.BorderColor = Color.Transparent;
						Pulse.Title.TextColor = (Color)App.Current.Resources["darkBlueColor"];

						Glucose.Title.Text = "Glucose";
						Glucose.Title.FontSize = 20;
						Glucose.Title.BackgroundColor = Color.Transparent;
						Glucose.Title.BorderColor = Color.Transparent;
						Glucose.Title.TextColor = (Color)App.Current.Resources["darkBlueColor"];

						Respiration.Title.Text = "Respiration";
						Respiration.Title.FontSize = 20;
						Respiration.Title.BackgroundColor = Color.Transparent;
						Respiration.Title.BorderColor = Color.Transparent;
						Respiration.Title.TextColor = (Color)App.Current.Resources["darkBlueColor"];

						// One point list per vital. Systolic and diastolic readings go into
						// separate lists of the same model type, because a reading can carry only
						// one of the two, so the lists can differ in length.
						List<Weight_ChartModel> Wmodel = new List<Weight_ChartModel>();
						List<BP_ChartModel> BPModel = new List<BP_ChartModel>();
						List<BP_ChartModel> DIAModel = new List<BP_ChartModel>();
						List<Temp_ChartModel> TempModel = new List<Temp_ChartModel>();
						List<Pulse_ChartModel> PulseModel = new List<Pulse_ChartModel>();
						List<Glucose_ChartModel> GluModel = new List<Glucose_ChartModel>();
						List<Resp_ChartModel> RespModel = new List<Resp_ChartModel>();
						// The readings of all entries are charted once, under the first entry's alert thresholds.
						if (obj.dataList.Length > 0) obj.dataList[0].shiftVitals = obj.dataList.SelectMany(x => x.shiftVitals ?? new Res_ShiftVitals[0]).ToArray();
						// Take(1) limits the loop to the first entry, which after the merge above
						// holds every reading. For example, entries with 2 and 3 readings give one
						// pass over 5. An empty dataList skips the loop entirely, leaving only the
						// heading and buttons.
						foreach (var data in obj.dataList.Take(1))
						{
							if (data.shiftVitals != null)
							{
								// Each reading is checked vital by vital. Blank values are
								// skipped. Values containing "Client Refused" stay off the charts
								// but still appear in the reading lists further down. All other
								// values become points labelled with their startDate.
								foreach (var item in data.shiftVitals)
								{

									//shift date and weight

									if (!String.IsNullOrWhiteSpace(item.weight))
									{
										if (!item.weight.Contains("Client Refused"))
										{

											Weight_ChartModel model2 = new Weight_ChartModel();
											model2.Weight = Convert.ToDouble(item.weight);
											// DateTime.Parse uses the current culture, so
											// startDate must be in a form that culture accepts.
											// Two readings taken on the same day get the same "MMM
											// dd" label.
											model2.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											Wmodel.Add(model2);
											Console.WriteLine("Weight Data - " + item.weight);
										}
									}

									//hbp
									if (!String.IsNullOrWhiteSpace(item.highBloodPressure))
									{
										if (!item.highBloodPressure.Contains("Client Refused"))
										{
											BP_ChartModel modelbp = new BP_ChartModel();
											// A systolic point sets only HighBP and goes into
											// BPModel. The diastolic branch below creates a
											// separate object that sets only LowBP, so the two
											// lists never share objects.
											modelbp.HighBP = Convert.ToInt32(item.highBloodPressure);
											modelbp.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											BPModel.Add(modelbp);
										}
									}
									//lbp

									if (!String.IsNullOrWhiteSpace(item.lowBloodPressure))
									{
										if (!item.lowBloodPressure.Contains("Client Refused"))
										{
											BP_ChartModel modelbp = new BP_ChartModel();
											modelbp.LowBP = Convert.ToInt32(item.lowBloodPressure);
											modelbp.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											DIAModel.Add(modelbp);
										}
									}
									//glucose
									if (!String.IsNullOrWhiteSpace(item.BloodGluocse))
									{
										if (!item.BloodGluocse.Contains("Client Refused"))
										{
											Glucose_ChartModel modelw = new Glucose_ChartModel();
											// Glucose values come from the BloodGluocse field and
											// must be whole numbers to convert.
											modelw.Glucose = Convert.ToInt32(item.BloodGluocse);
											modelw.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											GluModel.Add(modelw);
										}
									}

									//Respiration
									if (!String.IsNullOrWhiteSpace(item.respiration))
									{
										if (!item.respiration.Contains("Client Refused"))
										{
											Resp_ChartModel modelw = new Resp_ChartModel();
											modelw.Respiration = Convert.ToInt32(item.respiration);
											modelw.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											RespModel.Add(modelw);
										}
									}

									//Pulse
									if (!String.IsNullOrWhiteSpace(item.pulse))
									{
										if (!item.pulse.Contains("Client Refused"))
										{
											Pulse_ChartModel modelw = new Pulse_ChartModel();
											modelw.Pulse = Convert.ToInt32(item.pulse);
											modelw.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											PulseModel.Add(modelw);
										}
									}

									//temp
									if (!String.IsNullOrWhiteSpace(item.temperature))
									{
										if (!item.temperature.Contains("Client Refused"))
										{
											Temp_ChartModel modelw = new Temp_ChartModel();
											modelw.Temp = Convert.ToDouble(item.temperature);
											modelw.Date = DateTime.Parse(item.startDate).ToString("MMM dd");
											TempModel.Add(modelw);
										}
									}
								}
							}

							//shift date and weight
							if (Wmodel.Count > 0)
							{
								// The Y axis starts at 0, so points and strips are measured from
								// zero. No maximum is set, so the chart library chooses the upper
								// bound.
								var weightYaxis = new NumericalAxis()
								{
									Title = { Text = "Weight (in pounds)", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
									Minimum = 0
								};
								//set secondary axis with weight alert values
								double weightStart = 0, weightEnd = 0;
								// The alert thresholds are read from the first dataList entry.
								// The note text keeps the raw threshold strings
								// exactly as received.
								var weightAlertLabel = "";
								// The note is built from the raw threshold strings. For example,
								// less-than "100" with greater-than "200" gives "Alerts are
								// created when the value goes below 100 and rises above 200".
								// Greater-than "200" alone gives "Alerts are created when the
								// value rises above 200".
								if (!string.IsNullOrWhiteSpace(data.CreateAlertAtWeightLessThan) || !string.IsNullOrWhiteSpace(data.CreateAlertAtWeightGreaterThan))
								{
									weightAlertLabel += "Alerts are created when the value";
								}
								if (!string.IsNullOrWhiteSpace(data.CreateAlertAtWeightLessThan))
								{
									weightAlertLabel += " goes below " + data.CreateAlertAtWeightLessThan;
									try
									{
										// Convert.ToInt32 throws on text such as "150.5". The
										// empty catch then leaves weightStart at 0, so the note
										// still shows the value but no strip is drawn for it.
										weightStart = Convert.ToInt32(data.CreateAlertAtWeightLessThan);
									}
									catch (Exception ex) { }
									if (!string.IsNullOrWhiteSpace(data.CreateAlertAtWeightGreaterThan))
									{
										weightAlertLabel += " and rises above " + data.CreateAlertAtWeightGreaterThan;
										try
										{
											weightEnd = Convert.ToInt32(data.CreateAlertAtWeightGreaterThan);
										}
										catch (Exception ex) { }
									}
								}
								else if (!string.IsNullOrWhiteSpace(data.CreateAlertAtWeightGreaterThan))
								{
									weightAlertLabel += " rises above " + data.CreateAlertAtWeightGreaterThan;
									try
									{
										weightEnd = Convert.ToInt32(data.CreateAlertAtWeightGreaterThan);
									}
									catch (Exception ex) { }
								}

								// Strip choice, traced: start 100 and end 0 draws a 0.1-wide line
								// at 100; start 0 and end 200 draws one at 200; start 100 and end
								// 200 draws a band between the two limits. Parsed values of 0 or
								// below count as unset.
								if (weightStart > 0 || weightEnd > 0)
								{
									if (weightStart > 0 && weightEnd == 0)
									{
										weightYaxis.StripLines.Add(new NumericalStripLine() { Start = weightStart, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (weightStart == 0 && weightEnd > 0)
									{
										weightYaxis.StripLines.Add(new NumericalStripLine() { Start = weightEnd, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (weightStart > 0 && weightEnd > 0)
									{
										// Width is end minus start, so the band spans exactly the
										// two thresholds. For example, 100 and 200 give Start 100
										// and Width 100.
										weightYaxis.StripLines.Add(new NumericalStripLine() { Start = weightStart, Width = weightEnd - weightStart, FillColor = Color.LightGreen });
									}
								}


								//set data and properties
								weight.SecondaryAxis = weightYaxis;

								LineSeries wSeries = new LineSeries();
								// The page's BindingContext is replaced with a VitalChartModels
								// built from the weight points. This happens only when weight
								// points exist; no other section sets it.
								BindingContext = new VitalChartModels(Wmodel);
								// Points bind by property name: X to "Date" and Y to "Weight".
								// These strings must match the property names of
								// Weight_ChartModel.
								wSeries.ItemsSource = Wmodel;
								wSeries.XBindingPath = "Date";
								wSeries.YBindingPath = "Weight";
								wSeries.LegendIcon = ChartLegendIcon.SeriesType;


								//add datamarker and data labels
								wSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};

								weight.Series.Add(wSeries);


								// The frame's padding of 1 leaves a thin border around the chart.
								vitals.Children.Add(new Frame()
								{
									Content = weight,
									BorderColor = (Color)App.Current.Resources["darkBlueColor"],
									Padding = 1
								});

								//show all data in grid
								Frame f2 = new Frame { Padding = 10, BackgroundColor = Color.White, BorderColor = (Color)App.Current.Resources["darkBlueColor"] };
								// The reading list walks the merged shiftVitals rather than
								// Wmodel. It therefore also lists refused entries, and it dates
								// rows by CreatedOn instead of startDate.
								StackLayout stack2 = new StackLayout { BackgroundColor = Color.White };
								f2.Content = stack2;
								//rest of the weight data
								foreach (var data2 in data.shiftVitals)
								{
									if (!string.IsNullOrWhiteSpace(data2.weight))
									{
										StackLayout sl2 = new StackLayout { Orientation = StackOrientation.Vertical };
										StackLayout sl3 = new StackLayout { Orientation = StackOrientation.Horizontal };
										Label lblDate = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, FontAttributes = FontAttributes.Bold };
										// A blank CreatedOn leaves the date label empty. Otherwise
										// the value is parsed with the current culture and shown
										// as "MM-dd-yyyy".
										if (!string.IsNullOrWhiteSpace(data2.CreatedOn))
										{
											lblDate.Text = DateTime.Parse(data2.CreatedOn).ToString("MM-dd-yyyy");
										}
										// A normal reading shows as " 150 lb", with a leading
										// space that separates it from the date. A refused reading
										// shows its raw text with no unit.
										Label lblWeight = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = " " + data2.weight + " lb" };
										if (data2.weight.Contains("Client Refused"))
										{
											lblWeight.Text = data2.weight;
										}

										sl3.Children.Add(lblDate);
										sl3.Children.Add(lblWeight);
										sl2.Children.Add(sl3);
										stack2.Children.Add(sl2);
									}
								}
								// The list frame goes directly under the weight chart, and the
								// optional note goes after it.
								vitals.Children.Add(f2);
								// The note appears whenever at least one weight threshold was set,
								// even if neither threshold converted to a number.
								if (!string.IsNullOrWhiteSpace(weightAlertLabel))
								{
									Label alertlbl = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = weightAlertLabel, HorizontalTextAlignment = TextAlignment.Center };
									vitals.Children.Add(alertlbl);
								}

							}
							// The blood-pressure chart appears when either systolic or diastolic
							// points exist. CreateAlertAtBPDia acts as the lower limit and
							// CreateAlertAtBPSys as the upper limit, and both follow the same note
							// and strip rules as weight.
							if (BPModel.Count > 0 || DIAModel.Count > 0)
							{
								var BPYaxis = new NumericalAxis()
								{
									Title = { Text = "Blood Pressure (mmHG)", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
									Minimum = 0
								};


								double bpDiaStart = 0, bpDiaEnd = 0;
								var bpDiaAlertLabel = "";
								if (!string.IsNullOrWhiteSpace(data.CreateAlertAtBPDia) || !string.IsNullOrWhiteSpace(data.CreateAlertAtBPSys))
								{
									bpDiaAlertLabel += "Alerts are created when the value";
								}
								if (!string.IsNullOrWhiteSpace(data.CreateAlertAtBPDia))
								{
									bpDiaAlertLabel += " goes below " + data.CreateAlertAtBPDia;
									try
									{
										bpDiaStart = Convert.ToInt32(data.CreateAlertAtBPDia);
									}
									catch (Exception ex) { }
									if (!string.IsNullOrWhiteSpace(data.CreateAlertAtBPSys))
									{
										bpDiaAlertLabel += " and rises above " + data.CreateAlertAtBPSys;
										try
										{
											bpDiaEnd = Convert.ToInt32(data.CreateAlertAtBPSys);
										}
										catch (Exception ex) { }
									}
								}
								else if (!string.IsNullOrWhiteSpace(data.CreateAlertAtBPSys))
								{
									bpDiaAlertLabel += " rises above " + data.CreateAlertAtBPSys;
									try
									{
										bpDiaEnd = Convert.ToInt32(data.CreateAlertAtBPSys);
									}
									catch (Exception ex) { }
								}

								if (bpDiaStart > 0 || bpDiaEnd > 0)
								{
									if (bpDiaStart > 0 && bpDiaEnd == 0)
									{
										BPYaxis.StripLines.Add(new NumericalStripLine() { Start = bpDiaStart, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (bpDiaStart == 0 && bpDiaEnd > 0)
									{
										BPYaxis.StripLines.Add(new NumericalStripLine() { Start = bpDiaEnd, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (bpDiaStart > 0 && bpDiaEnd > 0)
									{
										// For example, limits of 60 and 140 give a band starting
										// at 60 with Width 80.
										BPYaxis.StripLines.Add(new NumericalStripLine() { Start = bpDiaStart, Width = bpDiaEnd - bpDiaStart, FillColor = Color.LightGreen });
									}
								}


								//set data and properties
								Bloodpressure.SecondaryAxis = BPYaxis;

								// Only this chart gets a legend, so the "SYS" and "DIA" series
								// labels can be told apart.
								Bloodpressure.Legend = new ChartLegend();



								LineSeries bpSeries = new LineSeries();
								bpSeries.ItemsSource = BPModel;
								bpSeries.XBindingPath = "Date";
								bpSeries.Label = "SYS";
								bpSeries.YBindingPath = "HighBP";
								bpSeries.LegendIcon = ChartLegendIcon.SeriesType;
								//add datamarker and data labels
								bpSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};

								//set data and properties
								LineSeries dataSeries = new LineSeries();
								dataSeries.ItemsSource = DIAModel;
								dataSeries.XBindingPath = "Date";
								// DIA is drawn in gray; the SYS line keeps the default series
								// colour, which keeps the two lines distinct.
								dataSeries.Color = Color.Gray;
								dataSeries.YBindingPath = "LowBP";
								dataSeries.Label = "DIA";
								dataSeries.LegendIcon = ChartLegendIcon.SeriesType;

								//add datamarker and data labels
								dataSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};


								Bloodpressure.Series.Add(bpSeries);
								Bloodpressure.Series.Add(dataSeries);


								vitals.Children.Add(new Frame()
								{
									Content = Bloodpressure,
									BorderColor = (Color)App.Current.Resources["darkBlueColor"],
									Padding = 1
								});

								//show all data in grid
								Frame f2 = new Frame { Padding = 10, BackgroundColor = Color.White, BorderColor = (Color)App.Current.Resources["darkBlueColor"] };
								StackLayout stack2 = new StackLayout { BackgroundColor = Color.White };
								f2.Content = stack2;
								foreach (var data2 in data.shiftVitals)
								{
									// A row is listed when either pressure value is present.
									if (!string.IsNullOrWhiteSpace(data2.highBloodPressure) || !string.IsNullOrWhiteSpace(data2.lowBloodPressure))
									{
										StackLayout sl2 = new StackLayout { Orientation = StackOrientation.Vertical };
										StackLayout sl3 = new StackLayout { Orientation = StackOrientation.Horizontal };
										Label lblDate = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, FontAttributes = FontAttributes.Bold };
										if (!string.IsNullOrWhiteSpace(data2.CreatedOn))
										{
											lblDate.Text = DateTime.Parse(data2.CreatedOn).ToString("MM-dd-yyyy");
										}
										// The text joins both raw values: "120" and "80" give
										// "120/80 mmHg", and a missing diastolic gives "120/
										// mmHg". If either part contains "Client Refused", the
										// whole text is replaced by just "Client Refused".
										Label lblWeight = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = data2.highBloodPressure + "/" + data2.lowBloodPressure + " mmHg" };
										if (lblWeight.Text.Contains("Client Refused"))
										{
											lblWeight.Text = "Client Refused";
										}
										sl3.Children.Add(lblDate);
										sl3.Children.Add(lblWeight);
										sl2.Children.Add(sl3);
										stack2.Children.Add(sl2);
									}
								}
								vitals.Children.Add(f2);
								if (!string.IsNullOrWhiteSpace(bpDiaAlertLabel))
								{
									Label alertlbl = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = bpDiaAlertLabel, HorizontalTextAlignment = TextAlignment.Center };
									vitals.Children.Add(alertlbl);
								}
							}

							//shift date and glucose
							if (GluModel.Count > 0)
							{
								// Glucose repeats the weight pattern, using the blood-sugar
								// threshold fields for the note and the strip.
								var gluYaxis = new NumericalAxis()
								{
									Title = { Text = "Glucose (in mg/dl)", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
									Minimum = 0
								};

								double gluStart = 0, gluEnd = 0;
								var gluAlertLabel = "";
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenBloodSugarLessThan) || !string.IsNullOrWhiteSpace(data.CreateAlertWhenBloodSugarGreterThan))
								{
									gluAlertLabel += "Alerts are created when the value";
								}
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenBloodSugarLessThan))
								{
									gluAlertLabel += " goes below " + data.CreateAlertWhenBloodSugarLessThan;
									try
									{
										// A threshold such as "70.5" fails to convert and leaves
										// gluStart at 0, though the note still shows it.
										gluStart = Convert.ToInt32(data.CreateAlertWhenBloodSugarLessThan);
									}
									catch (Exception ex) { }
									if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenBloodSugarGreterThan))
									{
										gluAlertLabel += " and rises above " + data.CreateAlertWhenBloodSugarGreterThan;
										try
										{
											gluEnd = Convert.ToInt32(data.CreateAlertWhenBloodSugarGreterThan);
										}
										catch (Exception ex) { }
									}
								}
								else if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenBloodSugarGreterThan))
								{
									gluAlertLabel += " rises above " + data.CreateAlertWhenBloodSugarGreterThan;
									try
									{
										gluEnd = Convert.ToInt32(data.CreateAlertWhenBloodSugarGreterThan);
									}
									catch (Exception ex) { }
								}
								if (gluStart > 0 || gluEnd > 0)
								{
									if (gluStart > 0 && gluEnd == 0)
									{
										gluYaxis.StripLines.Add(new NumericalStripLine() { Start = gluStart, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (gluStart == 0 && gluEnd > 0)
									{
										gluYaxis.StripLines.Add(new NumericalStripLine() { Start = gluEnd, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (gluStart > 0 && gluEnd > 0)
									{
										// For example, 70 and 180 give a band starting at 70 with
										// Width 110.
										gluYaxis.StripLines.Add(new NumericalStripLine() { Start = gluStart, Width = gluEnd - gluStart, FillColor = Color.LightGreen })
											;
									}
								}
								//set data and properties
								Glucose.SecondaryAxis = gluYaxis;


								LineSeries gluSeries = new LineSeries();
								gluSeries.ItemsSource = GluModel;
								gluSeries.XBindingPath = "Date";
								gluSeries.YBindingPath = "Glucose";
								gluSeries.LegendIcon = ChartLegendIcon.SeriesType;
								//add datamarker and data labels
								gluSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};

								Glucose.Series.Add(gluSeries);



								vitals.Children.Add(new Frame()
								{
									Content = Glucose,
									BorderColor = (Color)App.Current.Resources["darkBlueColor"],
									Padding = 1
								});

								//show all data in grid
								Frame f2 = new Frame { Padding = 10, BackgroundColor = Color.White, BorderColor = (Color)App.Current.Resources["darkBlueColor"] };
								StackLayout stack2 = new StackLayout { BackgroundColor = Color.White };
								f2.Content = stack2;
								foreach (var data2 in data.shiftVitals)
								{
									if (!string.IsNullOrWhiteSpace(data2.BloodGluocse))
									{
										StackLayout sl2 = new StackLayout { Orientation = StackOrientation.Vertical };
										StackLayout sl3 = new StackLayout { Orientation = StackOrientation.Horizontal };
										Label lblDate = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, FontAttributes = FontAttributes.Bold };
										if (!string.IsNullOrWhiteSpace(data2.CreatedOn))
										{
											lblDate.Text = DateTime.Parse(data2.CreatedOn).ToString("MM-dd-yyyy");
										}
										// Readings show as "<value> mg/dl"; refused readings show
										// their raw text instead.
										Label lblWeight = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = data2.BloodGluocse + " mg/dl" };
										if (data2.BloodGluocse.Contains("Client Refused"))
										{
											lblWeight.Text = data2.BloodGluocse;
										}
										sl3.Children.Add(lblDate);
										sl3.Children.Add(lblWeight);
										sl2.Children.Add(sl3);
										stack2.Children.Add(sl2);
									}
								}
								vitals.Children.Add(f2);
								if (!string.IsNullOrWhiteSpace(gluAlertLabel))
								{
									Label alertlbl = new Label
									{
										FontSize = 11,
										TextColor = (Color)App.Current.Resources["darkBlueColor"],
										Margin = 0,
										Text = gluAlertLabel,
										HorizontalTextAlignment = TextAlignment.Center
									};
									vitals.Children.Add(alertlbl);
								}
							}
							//shift date and respiration
							if (RespModel.Count > 0)
							{

								// Respiration follows the same layout with its own threshold
								// fields. Its list shows readings with the unit "bpm".
								var respYaxis = new NumericalAxis()
								{
									Title = { Text = "Respiration (in bmp)", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
									Minimum = 0
								};


								double respStart = 0, respEnd = 0;
								var respAlertLabel = "";
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenRespirationLessthan) || !string.IsNullOrWhiteSpace(data.CreateAlertWhenRespirationGreaterthan))
								{
									respAlertLabel += "Alerts are created when the value";
								}
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenRespirationLessthan))
								{
									respAlertLabel += " goes below " + data.CreateAlertWhenRespirationLessthan;
									try
									{
										respStart = Convert.ToInt32(data.CreateAlertWhenRespirationLessthan);
									}
									catch (Exception ex) { }
									if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenRespirationGreaterthan))
									{
										respAlertLabel += " and rises above " + data.CreateAlertWhenRespirationGreaterthan;
										try
										{
											respEnd = Convert.ToInt32(data.CreateAlertWhenRespirationGreaterthan);
										}
										catch (Exception ex) { }
									}
								}
								else if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenRespirationGreaterthan))
								{
									respAlertLabel += " rises above " + data.CreateAlertWhenRespirationGreaterthan;
									try
									{
										respEnd = Convert.ToInt32(data.CreateAlertWhenRespirationGreaterthan);
									}
									catch (Exception ex) { }
								}
								if (respStart > 0 || respEnd > 0)
								{
									if (respStart > 0 && respEnd == 0)
									{
										respYaxis.StripLines.Add(new NumericalStripLine() { Start = respStart, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (respStart == 0 && respEnd > 0)
									{
										respYaxis.StripLines.Add(new NumericalStripLine() { Start = respEnd, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (respStart > 0 && respEnd > 0)
									{
										// For example, 12 and 20 give a band starting at 12 with
										// Width 8.
										respYaxis.StripLines.Add(new NumericalStripLine() { Start = respStart, Width = respEnd - respStart, FillColor = Color.LightGreen });
									}
								}
								//set data and properties
								Respiration.SecondaryAxis = respYaxis;

								LineSeries respSeries = new LineSeries();
								respSeries.ItemsSource = RespModel;
								respSeries.XBindingPath = "Date";
								respSeries.YBindingPath = "Respiration";
								respSeries.LegendIcon = ChartLegendIcon.SeriesType;
								//add datamarker and data labels
								respSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};

								Respiration.Series.Add(respSeries);



								vitals.Children.Add(new Frame()
								{
									Content = Respiration,
									BorderColor = (Color)App.Current.Resources["darkBlueColor"],
									Padding = 1
								});

								//show all data in grid
								Frame f2 = new Frame { Padding = 10, BackgroundColor = Color.White, BorderColor = (Color)App.Current.Resources["darkBlueColor"] };
								StackLayout stack2 = new StackLayout { BackgroundColor = Color.White };
								f2.Content = stack2;
								foreach (var data2 in data.shiftVitals)
								{
									if (!string.IsNullOrWhiteSpace(data2.respiration))
									{
										StackLayout sl2 = new StackLayout { Orientation = StackOrientation.Vertical };
										StackLayout sl3 = new StackLayout { Orientation = StackOrientation.Horizontal };
										Label lblDate = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, FontAttributes = FontAttributes.Bold };
										if (!string.IsNullOrWhiteSpace(data2.CreatedOn))
										{
											lblDate.Text = DateTime.Parse(data2.CreatedOn).ToString("MM-dd-yyyy");
										}
										// Readings show as "<value> bpm"; refused readings show
										// their raw text.
										Label lblWeight = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = data2.respiration + " bpm" };
										if (data2.respiration.Contains("Client Refused"))
										{
											lblWeight.Text = data2.respiration;
										}
										sl3.Children.Add(lblDate);
										sl3.Children.Add(lblWeight);
										sl2.Children.Add(sl3);
										stack2.Children.Add(sl2);
									}
								}
								vitals.Children.Add(f2);
								if (!string.IsNullOrWhiteSpace(respAlertLabel))
								{
									Label alertlbl = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = respAlertLabel, HorizontalTextAlignment = TextAlignment.Center };
									vitals.Children.Add(alertlbl);
								}
							}
							//shift date and pulse
							if (PulseModel.Count > 0)
							{

								// Pulse repeats the pattern. The name dataSeries is declared again
								// in several sections, which compiles because each declaration is
								// scoped to its own if block.
								var pulsYaxis = new NumericalAxis()
								{
									Title = { Text = "Pulse (in bmp)", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
									Minimum = 0
								};

								double pulsStart = 0, pulsEnd = 0;
								var pulsAlertLabel = "";
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenPulseLessThan) || !string.IsNullOrWhiteSpace(data.CreateAlertWhenPulseGreterThan))
								{
									pulsAlertLabel += "Alerts are created when the value";
								}
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenPulseLessThan))
								{
									pulsAlertLabel += " goes below " + data.CreateAlertWhenPulseLessThan;
									try
									{
										pulsStart = Convert.ToInt32(data.CreateAlertWhenPulseLessThan);
									}
									catch (Exception ex) { }
									if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenPulseGreterThan))
									{
										pulsAlertLabel += " and rises above " + data.CreateAlertWhenPulseGreterThan;
										try
										{
											pulsEnd = Convert.ToInt32(data.CreateAlertWhenPulseGreterThan);
										}
										catch (Exception ex) { }
									}
								}
								else if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenPulseGreterThan))
								{
									pulsAlertLabel += " rises above " + data.CreateAlertWhenPulseGreterThan;
									try
									{
										pulsEnd = Convert.ToInt32(data.CreateAlertWhenPulseGreterThan);
									}
									catch (Exception ex) { }
								}
								if (pulsStart > 0 || pulsEnd > 0)
								{
									if (pulsStart > 0 && pulsEnd == 0)
									{
										pulsYaxis.StripLines.Add(new NumericalStripLine() { Start = pulsStart, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (pulsStart == 0 && pulsEnd > 0)
									{
										pulsYaxis.StripLines.Add(new NumericalStripLine() { Start = pulsEnd, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (pulsStart > 0 && pulsEnd > 0)
									{
										// For example, 60 and 100 give a band starting at 60 with
										// Width 40.
										pulsYaxis.StripLines.Add(new NumericalStripLine() { Start = pulsStart, Width = pulsEnd - pulsStart, FillColor = Color.LightGreen });
									}
								}
								//set data and properties
								Pulse.SecondaryAxis = pulsYaxis;

								LineSeries dataSeries = new LineSeries();
								dataSeries.ItemsSource = PulseModel;
								dataSeries.XBindingPath = "Date";
								dataSeries.YBindingPath = "Pulse";
								dataSeries.LegendIcon = ChartLegendIcon.SeriesType;
								//add datamarker and data labels
								dataSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};

								Pulse.Series.Add(dataSeries);



								vitals.Children.Add(new Frame()
								{
									Content = Pulse,
									BorderColor = (Color)App.Current.Resources["darkBlueColor"],
									Padding = 1
								});

								//show all data in grid
								Frame f2 = new Frame { Padding = 10, BackgroundColor = Color.White, BorderColor = (Color)App.Current.Resources["darkBlueColor"] };
								StackLayout stack2 = new StackLayout { BackgroundColor = Color.White };
								f2.Content = stack2;
								foreach (var data2 in data.shiftVitals)
								{
									if (!string.IsNullOrWhiteSpace(data2.pulse))
									{
										StackLayout sl2 = new StackLayout { Orientation = StackOrientation.Vertical };
										StackLayout sl3 = new StackLayout { Orientation = StackOrientation.Horizontal };
										Label lblDate = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, FontAttributes = FontAttributes.Bold };
										if (!string.IsNullOrWhiteSpace(data2.CreatedOn))
										{
											lblDate.Text = DateTime.Parse(data2.CreatedOn).ToString("MM-dd-yyyy");
										}
										// Readings show as "<value> bpm"; refused readings show
										// their raw text.
										Label lblWeight = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = data2.pulse + " bpm" };
										if (data2.pulse.Contains("Client Refused"))
										{
											lblWeight.Text = data2.pulse;
										}
										sl3.Children.Add(lblDate);
										sl3.Children.Add(lblWeight);
										sl2.Children.Add(sl3);
										stack2.Children.Add(sl2);
									}
								}
								vitals.Children.Add(f2);
								if (!string.IsNullOrWhiteSpace(pulsAlertLabel))
								{
									Label alertlbl = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = pulsAlertLabel, HorizontalTextAlignment = TextAlignment.Center };
									vitals.Children.Add(alertlbl);
								}
							}
							//shift date and temperature
							if (TempModel.Count > 0)
							{

								var tempYaxis = new NumericalAxis()
								{
									Title = { Text = "Temperature (in ˚f)", TextColor = (Color)App.Current.Resources["darkBlueColor"] },
									Minimum = 0
								};

								double tempStart = 0, tempEnd = 0;
								var tempAlertLabel = "";
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenTemperatureLessThan) || !string.IsNullOrWhiteSpace(data.CreateAlertWhenTemperatureGreaterThan))
								{
									tempAlertLabel += "Alerts are created when the value";
								}
								if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenTemperatureLessThan))
								{
									tempAlertLabel += " goes below " + data.CreateAlertWhenTemperatureLessThan;
									try
									{
										tempStart = Convert.ToInt32(data.CreateAlertWhenTemperatureLessThan);
									}
									catch (Exception ex) { }
									if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenTemperatureGreaterThan))
									{
										tempAlertLabel += " and rises above " + data.CreateAlertWhenTemperatureGreaterThan;
										try
										{
											tempEnd = Convert.ToInt32(data.CreateAlertWhenTemperatureGreaterThan);
										}
										catch (Exception ex) { }
									}
								}
								else if (!string.IsNullOrWhiteSpace(data.CreateAlertWhenTemperatureGreaterThan))
								{
									tempAlertLabel += " rises above " + data.CreateAlertWhenTemperatureGreaterThan;
									try
									{
										tempEnd = Convert.ToInt32(data.CreateAlertWhenTemperatureGreaterThan);
									}
									catch (Exception ex) { }
								}
								if (tempStart > 0 || tempEnd > 0)
								{
									if (tempStart > 0 && tempEnd == 0)
									{
										tempYaxis.StripLines.Add(new NumericalStripLine() { Start = tempStart, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (tempStart == 0 && tempEnd > 0)
									{
										tempYaxis.StripLines.Add(new NumericalStripLine() { Start = tempEnd, Width = 0.1, FillColor = Color.LightGreen });
									}
									else if (tempStart > 0 && tempEnd > 0)
									{
										// For example, 95 and 100 give a band starting at 95 with
										// Width 5.
										tempYaxis.StripLines.Add(new NumericalStripLine() { Start = tempStart, Width = tempEnd - tempStart, FillColor = Color.LightGreen });
									}
								}
								//set data and properties
								Temp.SecondaryAxis = tempYaxis;

								LineSeries dataSeries = new LineSeries();
								dataSeries.ItemsSource = TempModel;
								dataSeries.XBindingPath = "Date";
								dataSeries.YBindingPath = "Temp";
								dataSeries.LegendIcon = ChartLegendIcon.SeriesType;
								//add datamarker and data labels
								dataSeries.DataMarker = new ChartDataMarker()
								{
									MarkerWidth = 5,
									MarkerHeight = 5,
									ShowLabel = false,
									ShowMarker = true,
									MarkerBorderWidth = 2,
									MarkerColor = Color.White,
									MarkerBorderColor = (Color)App.Current.Resources["darkBlueColor"]
								};

								Temp.Series.Add(dataSeries);



								vitals.Children.Add(new Frame()
								{
									Content = Temp,
									BorderColor = (Color)App.Current.Resources["darkBlueColor"],
									Padding = 1
								});

								//show all data in grid
								Frame f2 = new Frame { Padding = 10, BackgroundColor = Color.White, BorderColor = (Color)App.Current.Resources["darkBlueColor"] };
								StackLayout stack2 = new StackLayout { BackgroundColor = Color.White };
								f2.Content = stack2;
								foreach (var data2 in data.shiftVitals)
								{
									if (!string.IsNullOrWhiteSpace(data2.temperature))
									{
										StackLayout sl2 = new StackLayout { Orientation = StackOrientation.Vertical };
										StackLayout sl3 = new StackLayout { Orientation = StackOrientation.Horizontal };
										Label lblDate = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, FontAttributes = FontAttributes.Bold };
										if (!string.IsNullOrWhiteSpace(data2.CreatedOn))
										{
											lblDate.Text = DateTime.Parse(data2.CreatedOn).ToString("MM-dd-yyyy");
										}
										// Readings show as "98.6˚f", with no space before the
										// unit; refused readings show their raw text.
										Label lblWeight = new Label { FontSize = 11, TextColor = (Color)App.Current.Resources["darkBlueColor"], Margin = 0, Text = data2.temperature + "˚f" };
										if (data2.temperature.Contains("Client Refused"))
										{
											lblWeight.Text = data2.temperature;
										}
										sl3.Children.Add(lblDate);
										sl3.Children.Add(lblWeight);
										sl2.Children.Add(sl3);
										stack2.Children.Add(sl2);
									}
								}
								vitals.Children.Add(f2);

							}
						}
					}
					else
					{
						// A 401 status means the stored session is no longer accepted. The user
						// sees the expiry alert, and the logout helper runs only after the alert
						// is dismissed.
						if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
						{
							await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
							Cruiser_Constants.SessionInvalidLogout();
						}
						else
						{
							// Any other non-success status shows this message under the heading
							// and buttons. A successful response with no readings shows no message
							// at all.
							Label vitalsData = new Label { FontSize = 20, FontAttributes = FontAttributes.Bold, Text = "Vitals history not found for the selected no of days." };
							vitalsData.TextColor = (Color)App.Current.Resources["darkBlueColor"];
							vitalsData.HorizontalTextAlignment = TextAlignment.Center;
							vitals.Children.Add(vitalsData);
						}
					}
				}
			}
			catch (Exception e)
			{
				// An exception from the request, the response data, the parsing of a reading or
				// the layout code ends up here. It is written to the console and reported, and
				// whatever was already added to the vitals stack stays on the page.
				Console.WriteLine(e);
				Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "CallGetVitalsHistory(string startDate, string endDate)", "Wellness_FallRisk");
			}
			// This runs after both the normal path and the catch, so the overlay is hidden and the
			// other sections are reset even when the vitals load failed.
			overlay.IsVisible = false;
			// Each section is emptied back to its heading. Pain and activity also have their row
			// definitions cut back to the single heading row, so rows from an earlier load do not
			// remain.
			wellness.Children.Clear();
			wellness.Children.Add(lblWellness);

			sleepGrid.Children.Clear();
			sleepGrid.Children.Add(sleepHeadings);

			moodGrid.Children.Clear();
			moodGrid.Children.Add(moodHeadings);

			painGrid.Children.Clear();
			painGrid.RowDefinitions.Clear();
			painGrid.RowDefinitions.Add(painHeadRowDef);
			painGrid.Children.Add(painHeadings);

			activityGrid.Children.Clear();
			activityGrid.RowDefinitions.Clear();
			activityGrid.RowDefinitions.Add(activityHeadRowDef);
			activityGrid.Children.Add(activityHeadings);
			// The six other history loads start only after the vitals request has finished, and
			// each gets the same start and end strings. They are called without await, so this
			// method does not wait for them to complete.
			CallGetOverAllMoodHistory(startDate, endDate);
			CallGetSleepQualityHistory(startDate, endDate);
			CallGetMealHistory(startDate, endDate);
			CallGetHydrationHistory(startDate, endDate);
			CallGetPainHistory(startDate, endDate);
			CallGetActivityHistory(startDate, endDate);
        }

		
	}
}
