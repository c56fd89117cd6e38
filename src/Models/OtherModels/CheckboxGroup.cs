/*
 * Builds Xamarin.Forms checkbox groups from lists of option strings and reads the choices back out
 * of the same views. Each option is a horizontal row with an image first and a label second, and
 * the image file tells whether the option is ticked. The builders arrange these rows in grids,
 * plain stacks, or parent rows that each have a hidden sub-grid. The reader methods walk that
 * exact child structure and collect the labels whose image source text equals the checked file. No
 * selection state is stored in this class: the view tree holds it, so a layout must be read with
 * the reader that matches the builder that made it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garsania.Models.OtherModels{
    /// <summary>
    /// Holds no state of its own except the label helper, so one instance can build and read any
    /// number of groups, and each builder returns a fresh, independent layout.
    /// </summary>
    public class CheckboxGroup {
        /// <summary>
        /// Every builder creates its labels through this helper, passing the option text, a colour
        /// string and 10. Some builders then change the returned label's font size.
        /// </summary>
        AddElements addElements = new AddElements();
        /// <summary>
        /// Lays out the options two per row in a Grid, with an Entry below it. The result is a
        /// StackLayout whose child 0 is the grid and child 1 is the Entry, which is the shape that
        /// GetSelectedValue and GetOtherLimitations expect.
        /// </summary>
        public StackLayout createCheckboxGroupLimitationTwo(List<string> list, List<string> checkedList, Entry otherLimitation, TapGestureRecognizer radioBtn, string id)
        {
            try {
                StackLayout mainLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The group id goes on the grid's ClassId, so it can be reached from any row
                // through that row's Parent.
                Grid checkBoxLayout = new Grid {
                    ClassId = id,
                    ColumnSpacing = 5,
                    HorizontalOptions = LayoutOptions.Fill
                };
                // This is the grid row for the next item. It advances only after the last column
                // of a row is filled, so items 0 and 1 share row 0 and item 2 starts row 1.
                int indexCounter = 0;
                for (int j = 0; j < list.Count; j++) {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill
                    };
                    // The label must be the second child of the row, after the image, because the
                    // reader methods cast Children[1] to Label.
                    Label checboxText = addElements.addLabels(list[j], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    // The match is an exact, case-sensitive string match, and any position at or
                    // above 0 counts as checked. An option that is missing from checkedList, or an
                    // empty checkedList, gives unchecked images.
                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    // Assigning a string to Source converts it to a file image source. The readers
                    // compare that source's string form against "File: " followed by the checked
                    // file name.
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    // The same recognizer instance is attached to every row in the group, so its
                    // tap handler has to find out from the tapped view which option was hit.
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);
                    // One row is added per item and the columns only with the first item, so the
                    // grid holds more row definitions than it fills. The spare star rows still share the height.
                    checkBoxLayout.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    // The columns are defined only while handling the first item, so an empty list
                    // leaves a grid with no rows or columns.
                    if (j == 0)
                    {
                    checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    }
                    // On iOS a third star column is added. This method places items only in
                    // columns 0 and 1, so those two columns each get a third of the width.
                    if (Device.RuntimePlatform.Equals("iOS"))
                    {
                        if (j == 0)
                        checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });
                        // Even indexes go to column 0 and odd indexes go to column 1. For example,
                        // with five items, items 0 and 1 fill row 0, items 2 and 3 fill row 1, and
                        // item 4 sits alone in column 0 of row 2.
                        if (j % 2 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 2 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                            indexCounter++;
                        }
                    }
                    else
                    {
                        if (j % 2 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 2 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                            indexCounter++;
                        }
                    }
                }
                mainLayout.Children.Add(checkBoxLayout);

                // This assignment gives the parameter a new hidden Entry. GetOtherLimitations
                // later reaches it as child 1 of the returned layout, not through the argument the
                // caller passed in.
                otherLimitation = new Entry {
                    Placeholder = "Enter Here",
                    IsVisible = false
                };
                mainLayout.Children.Add(otherLimitation);
                return mainLayout;
            } catch (Exception ex) {
                return new StackLayout();
            }
        }
        /// <summary>
        /// Works like the two-column builder and returns the same grid-plus-Entry shape. The
        /// difference is that on iOS the items fill three columns per row, while on other platforms
        /// they still go two per row.
        /// </summary>
        public StackLayout createCheckboxGroupLimitationThree(List<string> list, List<string> checkedList, Entry otherLimitation, TapGestureRecognizer radioBtn, string id)
        {
            try {
                StackLayout mainLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid checkBoxLayout = new Grid {
                    ClassId = id,
                    ColumnSpacing = 5,
                    HorizontalOptions = LayoutOptions.Fill
                };
                int indexCounter = 0;
                for (int j = 0; j < list.Count; j++) {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill
                    };
                    Label checboxText = addElements.addLabels(list[j], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);
                    checkBoxLayout.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    if (j == 0)
                    {
                    checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    }
                    if (Device.RuntimePlatform.Equals("iOS"))
                    {
                        if (j == 0)
                        checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });
                        // On iOS the column is the index modulo 3, and the row advances after
                        // column 2. For example, seven items give rows of 0-1-2 and 3-4-5, and
                        // item 6 ends up alone in row 2.
                        if (j % 3 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }else if(j%3==1){
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                        }else{
                            checkBoxLayout.Children.Add(checkStack, 2, indexCounter);
                            indexCounter++;
                        }
                    }
                    else
                    {
                        // Outside iOS only the two column definitions from the first item exist,
                        // and the placement matches the two-column builder.
                        if (j % 2 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 2 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                            indexCounter++;
                        }
                    }
                }
                mainLayout.Children.Add(checkBoxLayout);

                otherLimitation = new Entry {
                    Placeholder = "Enter Here",
                    IsVisible = false
                };
                mainLayout.Children.Add(otherLimitation);
                return mainLayout;
            } catch (Exception ex) {
                return new StackLayout();
            }
        }
        /// <summary>
        /// Stacks the option rows vertically on a white background, one row per option in list
        /// order. The result has no grid, no id and no Entry, and it is the shape that
        /// GetVerticalSelectedValue reads.
        /// </summary>
        public StackLayout createVerticalCheckboxGroup(List<string> list, List<string> checkedList, TapGestureRecognizer radioBtn)
        {
            try
            {
                StackLayout checkBoxLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White
                };
                for (int j = 0; j < list.Count; j++)
                {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill,
                        BackgroundColor = Color.White
                    };
                    Label checboxText = addElements.addLabels(list[j], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    // This overrides whatever size the helper set: 15 on phones and 16 on tablets.
                    checboxText.FontSize = 15;
                    if(Device.Idiom.Equals(TargetIdiom.Tablet)){
                        checboxText.FontSize = 16;
                    }
                    
                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);
                    // Rows are appended in list order. The reader therefore returns selected
                    // labels in the same order as the input list.
                    checkBoxLayout.Children.Add(checkStack);
                }

                return checkBoxLayout;
            }
            catch (Exception ex)
            {
                return new StackLayout();
            }
        }
        /// <summary>
        /// Builds the same vertical row structure as createVerticalCheckboxGroup, so
        /// GetVerticalSelectedValue can read it too. The visual differences are bold text at 17, or
        /// 18 on tablets, 25-unit images, a different colour argument, and no white background.
        /// </summary>
        public StackLayout createVerticalCheckboxGroupForCarePlan(List<string> list, List<string> checkedList, TapGestureRecognizer radioBtn)
        {
            try
            {
                StackLayout checkBoxLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill
                };
                for (int j = 0; j < list.Count; j++)
                {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill
                    };
                    Label checboxText = addElements.addLabels(list[j], "{StaticResource lightCreamColor}", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    checboxText.FontSize = 17;
                    checboxText.FontAttributes = FontAttributes.Bold;
                    if (Device.Idiom.Equals(TargetIdiom.Tablet))
                    {
                        checboxText.FontSize = 18;
                    }

                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    // The larger image does not affect reading, because the readers look only at
                    // the image Source.
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 25,
                        HeightRequest = 25
                    };
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);
                    checkBoxLayout.Children.Add(checkStack);
                }

                return checkBoxLayout;
            }
            catch (Exception ex)
            {
                return new StackLayout();
            }
        }
        /// <summary>
        /// Places rows three per row on iOS and two per row elsewhere, and adds a hidden Entry. It
        /// returns the same grid-plus-Entry shape as the limitation builders.
        /// </summary>
        public StackLayout createCheckBoxSingleLimit(List<string> list, List<string> checkedList, Entry otherLimitation, TapGestureRecognizer radioBtn, string id) {
            try {
                StackLayout mainLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid checkBoxLayout = new Grid
                {
                    ClassId = id,
                    ColumnSpacing = 5,
                    HorizontalOptions = LayoutOptions.Fill
                };
                int indexCounter = 0;
                for (int j = 0; j < list.Count; j++)
                {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill
                    };
                    Label checboxText = addElements.addLabels(list[j], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    // Lowers the label by two from the size the helper returned it with.
                    checboxText.FontSize = checboxText.FontSize - 2;
                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);

                    // One star row is added per item, but this builder adds no column definitions.
                    // The grid creates the columns it needs from the column indexes used when the
                    // rows are placed.
                    checkBoxLayout.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    // The placement arithmetic is the same as in the three-column builder. For
                    // example, on iOS item 4 gives column 4 % 3 = 1 in row 1.
                    if (Device.RuntimePlatform.Equals("iOS"))
                    {
                        if (j % 3 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 3 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                        }
                        else
                        {
                            checkBoxLayout.Children.Add(checkStack, 2, indexCounter);
                            indexCounter++;
                        }
                    }
                    else
                    {
                        if (j % 2 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 2 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                            indexCounter++;
                        }
                    }
                }
                mainLayout.Children.Add(checkBoxLayout);

                otherLimitation = new Entry {
                    Placeholder = "Enter Here",
                    IsVisible = false
                };
                // The Entry again becomes child 1 of the returned layout, next to the grid at
                // child 0.
                mainLayout.Children.Add(otherLimitation);
                return mainLayout;
            } catch (Exception ex) {
                return new StackLayout();
            }
        }
        /// <summary>
        /// Contains no await, so the walk runs synchronously and the task it returns has already
        /// completed. It expects each direct child of checkLayout to be a StackLayout whose first
        /// child is an option row with the image at 0 and the label at 1.
        /// </summary>
        public async Task<List<string>> GetTreatmentSelectedValue(StackLayout checkLayout) {
            List<string> selectedValue = new List<string>();
            for (int i = 0; i < checkLayout.Children.Count; i++) {
                // Any child that does not have this nesting causes an invalid cast or an index
                // error. Nothing here catches that, so the error reaches the awaiting caller.
                StackLayout checkItems = (StackLayout)((StackLayout)checkLayout.Children[i]).Children[0];
                Image checkImg = (Image)checkItems.Children[0];
                Label checBoxValue = (Label)checkItems.Children[1];
                // The state is read only from the image's source text. A row counts as selected
                // only when that text is exactly "File: NU_check_box_Checked.png", so any other
                // source reads as unchecked.
                if (checkImg.Source.ToString().Equals("File: NU_check_box_Checked.png")) {
                    selectedValue.Add(checBoxValue.Text);
                }
            }
            return selectedValue;
        }
        /// <summary>
        /// Reads groups made by the grid builders. It takes child 0 of the layout as the Grid, and
        /// each grid child as an option row.
        /// </summary>
        public async Task<List<string>> GetSelectedValue(StackLayout checkLayout) {
            List<string> selectedValue = new List<string>();
            Grid mainGrid = (Grid)checkLayout.Children[0];
            // Grid children are stored in the order they were added, which is input-list order,
            // regardless of which row or column they sit in. The result follows that order too.
            for (int i = 0; i < mainGrid.Children.Count; i++) {
                StackLayout checkItems = (StackLayout)mainGrid.Children[i];
                Image checkImg = (Image)checkItems.Children[0];
                Label checBoxValue = (Label)checkItems.Children[1];
                if (checkImg.Source.ToString().Equals("File: NU_check_box_Checked.png")) {
                    selectedValue.Add(checBoxValue.Text);
                }
            }
            return selectedValue;
        }
        /// <summary>
        /// Reads layouts whose direct children are the option rows, such as those from the vertical
        /// builders and createCheckboxGroupOne. Like the other readers, it runs synchronously
        /// despite being async.
        /// </summary>
        public async Task<List<string>> GetVerticalSelectedValue(StackLayout checkLayout)
        {
            List<string> selectedValue = new List<string>();
            for (int i = 0; i < checkLayout.Children.Count; i++)
            {
                StackLayout checkItems = (StackLayout)checkLayout.Children[i];
                Image checkImg = (Image)checkItems.Children[0];
                Label checBoxValue = (Label)checkItems.Children[1];
                if (checkImg.Source.ToString().Equals("File: NU_check_box_Checked.png"))
                {
                    selectedValue.Add(checBoxValue.Text);
                }
            }
            return selectedValue;
        }
        /// <summary>
        /// Reads the free-text Entry, which the limitation builders place at child 1. A layout from
        /// createCheckboxGroupDisabled has only one child, so it does not fit this reader.
        /// </summary>
        public async Task<string> GetOtherLimitations(StackLayout checkLayout) {
            string selectedValue = "";
            Entry otherEntry = (Entry)checkLayout.Children[1];
            // Null, empty or whitespace-only text all produce an empty string. Any other text is
            // returned as typed, without trimming.
            if(!string.IsNullOrWhiteSpace(otherEntry.Text)){
                selectedValue = otherEntry.Text;
            }
            return selectedValue;

        }


        /// <summary>
        /// Builds parent options that each have a hidden grid of sub-options. The returned
        /// StackLayout wraps a single stack, with the id in its ClassId, whose children alternate
        /// between a parent row and that parent's sub-grid. GetSubGroupValueSelected and
        /// GetSubGroupHeadingValue rely on that alternation.
        /// </summary>
        public StackLayout createCheckboxSubGroup(List<string> list, List<string> checkedList, List<string> subList, List<string>subChecked, TapGestureRecognizer radioBtn,string id)
        {
            try
            {
                StackLayout checkBoxLayout = new StackLayout();
                StackLayout mainstackLayout = new StackLayout
                {
                    ClassId =id
                };
                for (int j = 0; j < list.Count; j++)
                {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    Label checboxText = addElements.addLabels(list[j], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);
                    // The sub-grid starts hidden and becomes visible only if at least one of its
                    // sub-options is checked for this parent.
                    Grid subgrid = new Grid {
                        IsVisible=false
                    };
                    // Every parent gets its own copy of all the entries in subList, so the same
                    // sub-option text appears once under each parent.
                    for (int y = 0; y < subList.Count; y++) {
                        StackLayout subcheckStack = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Margin=new Thickness(10,0,0,0)
                        };
                        Label subcheboxText = addElements.addLabels(subList[y], "#000000", 10);
                        subcheboxText.VerticalTextAlignment = TextAlignment.Center;
                        subcheboxText.HorizontalOptions = LayoutOptions.Fill;
                        // Sub selections are stored as "sub,parent" strings. For example, with
                        // subList ["Left","Right"] and parent "Knee", the code looks up
                        // "Left,Knee" and "Right,Knee" separately.
                        var subcheckBox = subChecked.IndexOf(subList[y]+","+list[j]);
                        Image subuncheckedImage;
                        try
                        {
                            // When the pair is absent, IndexOf gives -1 and this indexing throws.
                            // The inner catch then sets the unchecked image, so the missing case
                            // never reaches the outer catch.
                            string[] split = subChecked[subcheckBox].Split(',');
                            if (subcheckBox < 0)
                            {
                                imgSrc = "NU_check_box_Unchecked.png";
                            }
                            else if (list[j].Equals(split[1]))
                            {
                                imgSrc = "NU_check_box_Checked.png";
                                // A single checked sub-option is enough to show the whole sub-grid
                                // for this parent.
                                subgrid.IsVisible = true;
                            }
                            else
                            {
                                imgSrc = "NU_check_box_Unchecked.png";
                            }
                        }
                        catch (Exception ex) {
                            imgSrc = "NU_check_box_Unchecked.png";
                        }
                        subuncheckedImage = new Image {
                            Source = imgSrc,
                            WidthRequest = 20,
                            HeightRequest = 20
                        };
                        subcheckStack.Children.Add(subuncheckedImage);
                        subcheckStack.GestureRecognizers.Add(radioBtn);
                        subcheckStack.Children.Add(subcheboxText);
                        // Every sub-option goes in row 0 at column y, so all the sub-options for a
                        // parent sit side by side in a single line.
                        subgrid.Children.Add(subcheckStack, y,0);
                    }
                    // The row is added before its grid, which keeps each parent at an even index
                    // and its sub-grid at the next odd index.
                    mainstackLayout.Children.Add(checkStack);
                    mainstackLayout.Children.Add(subgrid);
                }
                checkBoxLayout.Children.Add(mainstackLayout);
                return checkBoxLayout;
            }
            catch (Exception ex)
            {
                // On failure this builder returns null rather than an empty layout, so callers
                // have to check for null before adding the result to a page.
                return null;
            }
        }
        /// <summary>
        /// Builds the parent and sub-option structure from strings that carry their own state, in
        /// the form "text,Checked". A parent is ticked only when the part after the first comma is
        /// exactly "Checked".
        /// </summary>
        public StackLayout createCheckboxSubGroup2(List<string> list, List<string> subList, TapGestureRecognizer radioBtn, string id, bool addSubgroup,bool isOther)
        {
            try
            {
                StackLayout checkBoxLayout = new StackLayout();
                StackLayout mainstackLayout = new StackLayout
                {
                    ClassId = id
                };
                for (int j = 0; j < list.Count; j++)
                {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    // An entry without a comma has no data[1]. That throws an index error, and the
                    // outer catch turns it into a null result.
                    string[] data = list[j].Split(',');
                    Label checboxText = addElements.addLabels(data[0], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    string imgSrc = "";
                    if (data[1].Equals("Checked"))
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    if(!isOther){
                        checkStack.GestureRecognizers.Add(radioBtn);
                    }
                    else{
                        checkStack.GestureRecognizers.Add(radioBtn);
                    }
                    checkStack.Children.Add(checboxText);
                    Grid subgrid = new Grid
                    {
                        IsVisible = false
                    };
                    // When addSubgroup is false, the empty hidden grid is still added after each
                    // row unless isOther is set, so the reader methods still find the row-grid
                    // pairs.
                    if (addSubgroup)
                    {
                        for (int y = 0; y < subList.Count; y++)
                        {
                            StackLayout subcheckStack = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Margin = new Thickness(10, 0, 0, 0)
                            };
                            string[] values = subList[y].Split(',');
                            Label subcheboxText = addElements.addLabels(values[0], "#000000", 10);
                            subcheboxText.VerticalTextAlignment = TextAlignment.Center;
                            // Sub-options use the same "text,Checked" format. Each parent's copy
                            // takes its state from subList alone, so every parent shows the same
                            // ticks.
                            string subImgSrc = values[1].Equals("Checked") ? "NU_check_box_Checked.png" : "NU_check_box_Unchecked.png";
                            Image subuncheckedImage = new Image
                            {
                                Source = subImgSrc,
                                WidthRequest = 20,
                                HeightRequest = 20
                            };
                            subcheckStack.Children.Add(subuncheckedImage);
                            subcheckStack.GestureRecognizers.Add(radioBtn);
                            subcheckStack.Children.Add(subcheboxText);
                            subgrid.Children.Add(subcheckStack, y, 0);
                        }
                    }
                    mainstackLayout.Children.Add(checkStack);
                    // With isOther set, no sub-grids are added and the stack holds rows only. That
                    // layout no longer matches the paired walk in the sub-group readers, but it
                    // does match GetVerticalSelectedValue's row walk one level down.
                    if (!isOther)
                    {
                        mainstackLayout.Children.Add(subgrid);
                    }
                }
                checkBoxLayout.Children.Add(mainstackLayout);
                return checkBoxLayout;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds a plain vertical list from "text,Checked" strings, with a 10-unit gap under each
        /// row. The id goes on the returned stack, and any entry without a comma causes the method
        /// to return null.
        /// </summary>
        public StackLayout createCheckboxGroupOne(List<string> list, TapGestureRecognizer radioBtn, string id)
        {
            try
            {
                StackLayout checkBoxLayout = new StackLayout
                {
                    ClassId = id
                };
                for (int j = 0; j < list.Count; j++)
                {
                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin =new Thickness(0,0,0,10)
                    };
                    // Only the parts before and after the first comma are used. For
                    // "Yes,Checked,x" the label is "Yes" and the row is ticked.
                    string[] data = list[j].Split(',');
                    Label checboxText = addElements.addLabels(data[0], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    string imgSrc = "";
                    if (data[1].Equals("Checked"))
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.GestureRecognizers.Add(radioBtn);
                    checkStack.Children.Add(checboxText);
                    checkBoxLayout.Children.Add(checkStack);
                }
                return checkBoxLayout;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Collects the ticked sub-options under ticked parents, stepping through the children two
        /// at a time. For example, with children [rowA, gridA, rowB, gridB], i = 0 reads rowA and
        /// gridA, the increments move i to 2 to read rowB and gridB, and at i = 4 the loop ends.
        /// </summary>
        public async Task<List<string>> GetSubGroupValueSelected(StackLayout checkLayout)
        {
            List<string> selectedValue = new List<string>();
            StackLayout mainLayout = (StackLayout)checkLayout.Children[0];
            for (int i = 0; i < mainLayout.Children.Count; i++)
            {
                StackLayout checkItems = (StackLayout)mainLayout.Children[i];
                // This extra increment, together with the loop's own, makes the step size two.
                i++;
                Grid subGridLayout = (Grid)mainLayout.Children[i];
                Image checkImg = (Image)checkItems.Children[0];
                Label checBoxValue = (Label)checkItems.Children[1];
                // Sub-options under an unticked parent are skipped even if their own images are
                // ticked. Only the sub-labels are returned, in grid order and then parent order,
                // without the parent text.
                if (checkImg.Source.ToString().Equals("File: NU_check_box_Checked.png"))
                {
                    for (int x = 0; x < subGridLayout.Children.Count; x++)
                    {
                        StackLayout checkSubItems = (StackLayout)subGridLayout.Children[x];
                        Image subcheckImg = (Image)checkSubItems.Children[0];
                        Label subcheBoxValue = (Label)checkSubItems.Children[1];
                        if (subcheckImg.Source.ToString().Equals("File: NU_check_box_Checked.png"))
                        {
                            selectedValue.Add(subcheBoxValue.Text);
                        }
                    }
                }
            }
            return selectedValue;
        }
        /// <summary>
        /// Walks the same row-grid pairs but returns only the labels of the ticked parent rows, in
        /// order. It ignores the sub-grids apart from stepping over them.
        /// </summary>
        public async Task<List<string>> GetSubGroupHeadingValue(StackLayout checkLayout)
        {
            List<string> selectedValue = new List<string>();
            StackLayout mainLayout = (StackLayout)checkLayout.Children[0];
            for (int i = 0; i < mainLayout.Children.Count; i++)
            {
                StackLayout checkItems = (StackLayout)mainLayout.Children[i];
                i++;
                Grid subGridLayout = (Grid)mainLayout.Children[i];
                Image checkImg = (Image)checkItems.Children[0];
                Label checBoxValue = (Label)checkItems.Children[1];
                if (checkImg.Source.ToString().Equals("File: NU_check_box_Checked.png"))
                {
                    selectedValue.Add(checBoxValue.Text);
                }
            }
            return selectedValue;
        }




        /// <summary>
        /// Builds a read-only version of the grid layout. It has no tap recognizer, no ClassId and
        /// no Entry, so the returned StackLayout has the grid as its only child.
        /// </summary>
        public StackLayout createCheckboxGroupDisabled(List<string> list, List<string> checkedList) {
            try {
                StackLayout mainLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid checkBoxLayout = new Grid
                {
                    ColumnSpacing = 5,
                    HorizontalOptions = LayoutOptions.Fill
                };
                int indexCounter = 0;
                for (int j = 0; j < list.Count; j++)
                {

                    StackLayout checkStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill
                    };
                    Label checboxText = addElements.addLabels(list[j], "#000000", 10);
                    checboxText.VerticalTextAlignment = TextAlignment.Center;
                    checboxText.HorizontalOptions = LayoutOptions.Fill;
                    var checkBox = checkedList.IndexOf(list[j]);
                    string imgSrc = "";
                    if (checkBox < 0)
                    {
                        imgSrc = "NU_check_box_Unchecked.png";
                    }
                    else
                    {
                        imgSrc = "NU_check_box_Checked.png";
                    }
                    Image uncheckedImage = new Image
                    {
                        Source = imgSrc,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    // No gesture recognizer is attached, so tapping a row has no effect and the
                    // images keep the state taken from checkedList.
                    checkStack.Children.Add(uncheckedImage);
                    checkStack.Children.Add(checboxText);
                    checkBoxLayout.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    if (j == 0)
                    {
                    checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    }
                    // The placement is the same as in the three-column builder: three per row with
                    // a third star column on iOS, and two per row elsewhere.
                    if (Device.RuntimePlatform.Equals("iOS"))
                    {
                        if (j == 0)
                        checkBoxLayout.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });
                        if (j % 3 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 3 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                        }
                        else
                        {
                            checkBoxLayout.Children.Add(checkStack, 2, indexCounter);
                            indexCounter++;
                        }
                    }
                    else
                    {
                        if (j % 2 == 0)
                        {
                            checkBoxLayout.Children.Add(checkStack, 0, indexCounter);
                        }
                        else if (j % 2 == 1)
                        {
                            checkBoxLayout.Children.Add(checkStack, 1, indexCounter);
                            indexCounter++;
                        }
                    }
                }
                mainLayout.Children.Add(checkBoxLayout);

                // GetSelectedValue can still read this layout, because the grid is child 0. There
                // is no child 1 for GetOtherLimitations to read.
                return mainLayout;
            } catch (Exception ex) {
                return new StackLayout();
            }
        }
    }
}
