/*
 * Builds the clock-in page's care task and care detail lists for the selected shift from the
 * offline database, then adds the client confirmation row and the clock-in button. Rows with Type
 * "T" go into root_Task and all other types into root_Instruct. Within each container, rows that
 * share a SubCatId are grouped into one bordered frame. "T" rows with a PRN value are collected
 * and shown together in a final frame. Once the layout is built, it calls getClockedInFromSer when
 * internet access is reported, otherwise fetchCheckedInData. Any exception is sent to Segment
 * analytics and swallowed, so controls added before the failure stay on the page.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Newtonsoft.Json;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	public partial class ClockIn : ContentPage
	{
		async Task loadTask()
		{
			try
			{
				// The appointment comes from Shift_Summaries.shiftDetails_List at indexValue, so
				// indexValue must point at the shift this page was opened for.
				var taskList = (await dbOffline.GetClockInTask(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();

				var count = taskList.Count;

				// Each list records SubCatIds in the order their frames were added. A SubCatId's
				// position here is its frame's position in the container minus one, because the
				// header is child 0.
				List<string> addedSubC = new List<string>();
				List<string> addedSubC_Inst = new List<string>();
				// Holds only question text, so a PRN row's subcategory and notes are never shown.
				List<string> addedPRN = new List<string>();

				//Headers
				Label clockInTaskHeader = new Label
				{
					Text = AppResources.lbl_CareTask,
					TextColor = Color.FromHex("#393f4d"),
					FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2,
					FontAttributes = FontAttributes.Bold
				};
				// The header ends up three points above the default size: two from the initializer
				// and one here.
				clockInTaskHeader.FontSize = clockInTaskHeader.FontSize + 1;
				root_Task.Children.Add(clockInTaskHeader);

				Label clockInTInstHeader = new Label
				{
					Text = AppResources.lbl_CareDetails,
					TextColor = Color.FromHex("#393f4d"),
					FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2,
					FontAttributes = FontAttributes.Bold
				};
				clockInTInstHeader.FontSize = clockInTInstHeader.FontSize + 1;
				root_Instruct.Children.Add(clockInTInstHeader);


				foreach (Clockin_CareTask task in taskList)
				{
					// Equals is called on Type itself, so a row with a null Type throws here and
					// the catch below stops the build partway through the list.
					if (task.Type.Equals("T"))
					{
						
						// PRN rows skip subcategory grouping and do not mark root_Task visible
						// here; they are listed after the loop.
						if (!string.IsNullOrWhiteSpace(task.PRN))
						{
							addedPRN.Add(task.Questions);
						}
						else
						{
							root_Task.IsVisible = true;

							// Example: SubCatIds A, B, A give addedSubC [A, B] and root_Task
							// children [header, frameA, frameB]. The third row finds ind 0 and
							// appends to Children[1], which is frameA.
							int ind = addedSubC.IndexOf(task.SubCatId);

							if (ind < 0)
							{
								addedSubC.Add(task.SubCatId);
								Frame frame = new Frame
								{
									BorderColor = Color.FromHex("#218fcc"),
									HasShadow = false,
									Margin = new Thickness(0, 0, 0, 10),
									BackgroundColor = Color.White
								};

								StackLayout stack = new StackLayout();

								Label subCat = new Label
								{
									Text = task.SubCategory,
									FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2,
									FontAttributes = FontAttributes.Bold
								};

								Label ct_name = new Label
								{
									Text = task.Questions,
									FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
									Margin = new Thickness(10, 0, 10, 0)
								};

								stack.Children.Add(subCat);
								stack.Children.Add(ct_name);

								if (!string.IsNullOrWhiteSpace(task.Notes))
								{
									Label instruc_name = new Label
									{
										Text = AppResources.lbl_Notes + task.Notes,
										TextColor = Color.Black,
										FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
										Margin = new Thickness(10, 0, 10, 0)
									};
									stack.Children.Add(instruc_name);
								}
								frame.Content = stack;

								root_Task.Children.Add(frame);
							}
							else
							{
								// The cast assumes each child after the header is a Frame wrapping
								// a Layout. The PRN frame is added only after the loop, so it
								// never shifts these indexes.
								var stk = ((Layout<View>)((Frame)root_Task.Children[ind + 1]).Content).Children;
								Label ct_name = new Label
								{
									Text = task.Questions,
									FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
									Margin = new Thickness(10, 0, 10, 0)
								};

								if (!string.IsNullOrWhiteSpace(task.Notes))
								{
									// When this task has notes, its notes line follows its own
									// question.
									stk.Add(ct_name);
									stk.Add(new Label
									{
										Text = AppResources.lbl_Notes + task.Notes,
										TextColor = Color.Black,
										FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
										Margin = new Thickness(10, 0, 10, 0)
									});
								}
								else
								{
									stk.Add(ct_name);
								}
							}
						}
					}
					else
					{
						root_Instruct.IsVisible = true;

						// Same lookup as for care tasks, against root_Instruct, whose own header
						// is child 0.
						int index_inst = addedSubC_Inst.IndexOf(task.SubCatId);

						if (index_inst < 0)
						{
							addedSubC_Inst.Add(task.SubCatId);
							Frame frame = new Frame
							{
								BorderColor = Color.FromHex("#218fcc"),
								HasShadow = false,
								Margin = new Thickness(0, 0, 0, 10),
								BackgroundColor = Color.White
							};

							StackLayout stack = new StackLayout();

							Label subCat = new Label
							{
								Text = task.SubCategory,
								FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2,
								FontAttributes = FontAttributes.Bold
							};

							Label instruc_name = new Label
							{
								Text = task.Questions,
								FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
								Margin = new Thickness(10, 0, 10, 0)
							};

							stack.Children.Add(subCat);
							stack.Children.Add(instruc_name);

							if (!string.IsNullOrWhiteSpace(task.Notes))
							{
								Label notes = new Label
								{
									Text = AppResources.lbl_Notes + task.Notes,
									TextColor = Color.Black,
									FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
									Margin = new Thickness(10, 0, 10, 0)
								};
								stack.Children.Add(notes);
							}
							frame.Content = stack;

							root_Instruct.Children.Add(frame);
						}
						else
						{
							var stk = ((Layout<View>)((Frame)root_Instruct.Children[index_inst + 1]).Content).Children;
							Label ct_name = new Label
							{
								Text = task.Questions,
								FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
								Margin = new Thickness(10, 0, 10, 0)
							};

							if (!string.IsNullOrWhiteSpace(task.Notes))
							{
								// Adds this instruction's notes line after its question, the
								// same way as for care tasks.
								stk.Add(ct_name);
								stk.Add(new Label
								{
									Text = AppResources.lbl_Notes + task.Notes,
									TextColor = Color.Black,
									FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
									Margin = new Thickness(10, 0, 10, 0)
								});
							}
							else
							{
								stk.Add(ct_name);
							}
						}

					}
				}

				// The PRN frame goes after all subcategory frames. It is titled lbl_PRN and has
				// one label per question, in query order.
				if(addedPRN.Count>0)
				{
					Frame frame = new Frame
					{
						BorderColor = Color.FromHex("#218fcc"),
						HasShadow = false,
						Margin = new Thickness(0, 0, 0, 10),
						BackgroundColor = Color.White
					};

					StackLayout stack = new StackLayout();

					Label subCat = new Label
					{
						Text = AppResources.lbl_PRN,
						FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2,
						FontAttributes = FontAttributes.Bold
					};
					stack.Children.Add(subCat);

					for(int i =0; i<addedPRN.Count;i++)
					{
						Label ct_name = new Label
						{
							Text = addedPRN[i],
							FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
							Margin = new Thickness(10, 0, 10, 0)
						};
						stack.Children.Add(ct_name);
					}
					frame.Content = stack;

					root_Task.Children.Add(frame);

					// Set here as well because root_Task is otherwise shown only by a non-PRN "T"
					// row, and every "T" row may have been PRN.
					root_Task.IsVisible = true;
				}

				string careClient = Shift_Summaries.shiftDetails_List[indexValue].careClientName;

				// A space is inserted only between the first resource and the name;
				// clockin_confirm_2 is appended directly.
				var clientName = AppResources.clockin_confirm_1 + " " + careClient + AppResources.clockin_confirm_2;

				// Kept in the field md2 rather than a local, and replaced each time this method
				// runs.
				md2 = new StackLayout { Orientation = StackOrientation.Horizontal };
				md2.Children.Add(clockIn_Check);
				md2.Children.Add(new Label
				{
					Text = clientName,
					TextColor = Color.Black,
					FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
					VerticalOptions = LayoutOptions.Center
				});
				md2.Margin = new Thickness(5, 0, 5, 0);
				// The recognizer is on the whole row, so taps on the client name label reach
				// checkBoxStack_Tap as well as taps on the checkbox.
				md2.GestureRecognizers.Add(checkBoxStack_Tap);
				root.Children.Add(md2);

				// The clock-in button is placed after the task lists and confirmation row are
				// built, then childStack is attached to parent.
				childStack.Children.Add(btnClockIn);
				parent.Children.Add(childStack);

				// Connectivity is read once at this point. Going online or offline later does not
				// switch which loader was called.
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					getClockedInFromSer();
				}
				else
				{
					fetchCheckedInData();
				}

			}
			catch (Exception e)
			{
				// The event is keyed by Settings.MobilePhone and carries the stack trace, message
				// and class name. Nothing is rethrown, so a caller awaiting loadTask sees normal
				// completion.
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
					{ "Exception ",e.StackTrace },
					{ "Exception Message ",e.Message },
					{ "Exception Class ","ClockIn" }
				});

			}
		}
	}
}
