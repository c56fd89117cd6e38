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
    /// holds all three, and OnBoardViewModels holds only those currently shown.
    /// </summary>
    public class OnBoardViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This is the full set of pages. Removing or filtering only changes OnBoardViewModels, so
        /// source is what lets a filtered-out page come back.
        /// </summary>
        List<OnBoardModel> source;
        public OnBoardModel PreviousView { get; set; }
        public OnBoardModel CurrentView { get; set; }
        public OnBoardModel CurrentItem { get; set; }
        public int PreviousPosition { get; set; }
        public int CurrentPosition { get; set; }
        public int Position { get; set; }
      
        public ObservableCollection<OnBoardModel> OnBoardViewModels { get; private set; }

        public ICommand FilterCommand => new Command<string>(FilterItems);

        public ICommand PositionChangedCommand => new Command<int>(PositionChanged);

        public ICommand DeleteCommand => new Command<OnBoardModel>(RemoveView);

        public ICommand FavoriteCommand => new Command<OnBoardModel>(FavoriteView);



        /// <summary>
        /// The pages are listed in display order. The last one shows the start button (BtnSkip_Visibility).
        /// </summary>
        public OnBoardViewModel()
        {
            source = new List<OnBoardModel>();
            source.Add(new OnBoardModel() { ViewTitle = "CONNECTIONS", ImageUrl = "on_calender.png", ViewDescription = "View Calendar to see and manage your schedule.", BtnSkip_Visibility = false });
            source.Add(new OnBoardModel() { ViewTitle = "OPEN SHIFTS", ImageUrl = "on_openshifts.png", ViewDescription = "View and apply on Open Shifts", BtnSkip_Visibility = false });
            source.Add(new OnBoardModel() { ViewTitle = "MESSAGES", ImageUrl = "on_messages.png", ViewDescription = "Communicate with your agency for any query.", BtnSkip_Visibility = true });
            OnBoardViewModels = new ObservableCollection<OnBoardModel>(source);
		    // The tour starts at the first page.
		    CurrentItem = OnBoardViewModels.FirstOrDefault();
            OnPropertyChanged(nameof(CurrentItem));
            Position = 0;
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
        void RemoveView(OnBoardModel view)
        {
            if (OnBoardViewModels.Contains(view))
            {
                OnBoardViewModels.Remove(view);
            }
        }


        /// <summary>
        /// This toggles the flag on the shared model instance, so the same object in source and
        /// OnBoardViewModels changes together.
        /// </summary>
        void FavoriteView(OnBoardModel view)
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
        void ItemChanged(OnBoardModel item)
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
            List<OnBoardModel> toBeVisibleItems = source.Where(itemView => itemView.ViewTitle.ToLower().Contains(filter.ToLower())).ToList();


            // The loop walks source rather than OnBoardViewModels, so removing from the visible
            // collection inside the loop is allowed. A page that comes back is appended at the
            // end, so the visible order can differ from the original order.
            foreach (var item in source)
            {
                if (!toBeVisibleItems.Contains(item))
                {
                    OnBoardViewModels.Remove(item);
                }
                else if (!OnBoardViewModels.Contains(item))
                {
                    OnBoardViewModels.Add(item);
                }
            }
        }

        /// <summary>
        /// Unlike ItemChanged, this swaps the views without raising PropertyChanged for them.
        /// </summary>
        public ICommand ItemChangedCommand =>
                                new Command<OnBoardModel>((OnBoardModel item) =>
                                {
                                    PreviousView = CurrentView;
                                    CurrentView = item;
                                });
    }
}
