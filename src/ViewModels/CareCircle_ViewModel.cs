using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Xamarin.Forms;



namespace Garsania.ViewModels
{
    /// <summary>
    /// Drives the three-page introduction carousel. The pages are kept in two lists: source always
    /// holds all three, and CircleOnBoarding holds only those currently shown.
    /// </summary>
    public class CareCircle_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This is the full set of pages. Removing or filtering only changes CircleOnBoarding, so
        /// source is what lets a filtered-out page come back.
        /// </summary>
        List<CircleOnBoardModel> source;
        public CircleOnBoardModel PreviousView { get; set; }
        public CircleOnBoardModel CurrentView { get; set; }
        public CircleOnBoardModel CurrentItem { get; set; }
        public int PreviousPosition { get; set; }
        public int CurrentPosition { get; set; }
        public int Position { get; set; }
      
        public ObservableCollection<CircleOnBoardModel> CircleOnBoarding { get; private set; }

        public ICommand FilterCommand => new Command<string>(FilterItems);

        public ICommand PositionChangedCommand => new Command<int>(PositionChanged);

        public ICommand DeleteCommand => new Command<CircleOnBoardModel>(RemoveView);

        public ICommand FavoriteCommand => new Command<CircleOnBoardModel>(FavoriteView);



        /// <summary>
        /// The pages are listed in display order. BtnSkip_Visibility is false on all three.
        /// </summary>
        public CareCircle_ViewModel()
        {
            source = new List<CircleOnBoardModel>();
            source.Add(new CircleOnBoardModel() { ViewTitle = "CONNECTIONS", ImageUrl = "on_calender.png", ViewDescription = "View Calendar to see and manage your schedule.", BtnSkip_Visibility = false });
            source.Add(new CircleOnBoardModel() { ViewTitle = "OPEN SHIFTS", ImageUrl = "on_openshifts.png", ViewDescription = "View and apply on Open Shifts", BtnSkip_Visibility = false });
            source.Add(new CircleOnBoardModel() { ViewTitle = "MESSAGES", ImageUrl = "on_messages.png", ViewDescription = "Communicate with your agency for any query.", BtnSkip_Visibility = false });
            CircleOnBoarding = new ObservableCollection<CircleOnBoardModel>(source);
		    // With exactly three pages, Skip(3) passes over all of them, so CurrentItem starts out
		    // null.
		    CurrentItem = CircleOnBoarding.Skip(3).FirstOrDefault();
            OnPropertyChanged(nameof(CurrentItem));
            // Position 3 is one past the last index (0 to 2) of the three pages.
            Position = 3;
            OnPropertyChanged(nameof(Position));

        }

        /// <summary>
        /// PreviousPosition must be copied before CurrentPosition is overwritten, or both would end
        /// up holding the new position.
        /// </summary>
        private void PositionChanged(int position)
        {
            PreviousPosition = CurrentPosition;
            CurrentPosition = position;

            OnPropertyChanged(nameof(PreviousPosition));
            OnPropertyChanged(nameof(CurrentPosition));
        }

        /// <summary>
        /// Only the visible collection changes here. The page stays in source, so a later
        /// FilterItems call matching its title adds it back.
        /// </summary>
        void RemoveView(CircleOnBoardModel view)
        {
            if (CircleOnBoarding.Contains(view))
            {
                CircleOnBoarding.Remove(view);
            }
        }


        /// <summary>
        /// This toggles the flag on the shared model instance, so the same object in source and
        /// CircleOnBoarding changes together.
        /// </summary>
        void FavoriteView(CircleOnBoardModel view)
        {
            view.IsFavorite = !(view.IsFavorite);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// As with PositionChanged, PreviousView takes the old CurrentView before it is replaced.
        /// </summary>
        void ItemChanged(CircleOnBoardModel item)
        {
            OnPropertyChanged(nameof(ItemChanged));


            PreviousView = CurrentView;
            CurrentView = item;



            OnPropertyChanged(nameof(PreviousView));
            OnPropertyChanged(nameof(CurrentView));

        }
        /// <summary>
        /// The match ignores case and matches anywhere in the title. For example, "shift" keeps
        /// "OPEN SHIFTS". An empty filter matches every title, so all pages are shown again.
        /// </summary>
        void FilterItems(string filter)
        {
            List<CircleOnBoardModel> toBeVisibleItems = source.Where(itemView => itemView.ViewTitle.ToLower().Contains(filter.ToLower())).ToList();


            // The loop walks source rather than CircleOnBoarding, so removing from the visible
            // collection inside the loop is allowed. A page that comes back is appended at the
            // end, so the visible order can differ from the original order.
            foreach (var item in source)
            {
                if (!toBeVisibleItems.Contains(item))
                {
                    CircleOnBoarding.Remove(item);
                }
                else if (!CircleOnBoarding.Contains(item))
                {
                    CircleOnBoarding.Add(item);
                }
            }
        }

        /// <summary>
        /// Unlike ItemChanged, this swaps the views without raising PropertyChanged for them.
        /// </summary>
        public ICommand ItemChangedCommand =>
                                new Command<CircleOnBoardModel>((CircleOnBoardModel item) =>
                                {
                                    PreviousView = CurrentView;
                                    CurrentView = item;
                                });
    }
}
