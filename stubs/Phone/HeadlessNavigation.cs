// Stands in for the Android platform's navigation: the modal page stack and the appearing/disappearing of the pages shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garsania.Phone
{
    // The INavigation that Application.NavigationProxy hands modal pushes and pops to, as the Android platform is.
    public sealed class HeadlessNavigation : INavigation
    {
        readonly List<Page> _modals = new List<Page>();

        public IReadOnlyList<Page> ModalStack => _modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            _modals.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            if (_modals.Count == 0)
            {
                throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            }
            Page top = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            return Task.FromResult(top);
        }

        // A new MainPage replaces everything on the screen, modal pages too (as Platform.SetPage does).
        public void Clear()
        {
            _modals.Clear();
        }

        // As on Android: global PushAsync needs a NavigationPage.
        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        public void RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }
    }

    // Keeps the pages on the screen platform-enabled and sends them Appearing/Disappearing as they come and go.
    public static class PageTracker
    {
        static readonly ConditionalWeakTable<FlyoutPage, object> Drawers = new ConditionalWeakTable<FlyoutPage, object>();
        static List<Page> _shown = new List<Page>();

        // The page at the top of the screen: the top modal page, else the MainPage.
        public static Page RootPage
        {
            get
            {
                Application app = Application.Current;
                if (app == null)
                {
                    return null;
                }
                IReadOnlyList<Page> modals = app.NavigationProxy?.ModalStack;
                if (modals != null && modals.Count > 0)
                {
                    return modals[modals.Count - 1];
                }
                return app.MainPage;
            }
        }

        // Every page shown, from the root page down through the containers to the page the user sees.
        public static List<Page> ShownChain()
        {
            var chain = new List<Page>();
            Page page = RootPage;
            while (page != null && !chain.Contains(page))
            {
                chain.Add(page);
                if (page is FlyoutPage flyoutPage)
                {
                    if (flyoutPage.Flyout != null && !chain.Contains(flyoutPage.Flyout))
                    {
                        chain.Add(flyoutPage.Flyout);
                    }
                    page = flyoutPage.Detail;
                }
                else if (page is IPageContainer<Page> container)
                {
                    page = container.CurrentPage;
                }
                else
                {
                    page = null;
                }
            }
            return chain;
        }

        // The page whose content fills the screen: the flyout while it is open, else the innermost current page.
        public static Page VisiblePage()
        {
            Page page = RootPage;
            var seen = new HashSet<Page>();
            while (page != null && seen.Add(page))
            {
                if (page is FlyoutPage flyoutPage)
                {
                    page = flyoutPage.IsPresented && flyoutPage.Flyout != null ? flyoutPage.Flyout : flyoutPage.Detail;
                }
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                else
                {
                    return page;
                }
            }
            return page;
        }

        // Runs on the UI thread whenever its queue is empty.
        public static void Sync()
        {
            List<Page> chain = ShownChain();
            foreach (Page page in chain)
            {
                if (!page.IsPlatformEnabled)
                {
                    page.IsPlatformEnabled = true;
                }
                if (page is FlyoutPage flyoutPage && !Drawers.TryGetValue(flyoutPage, out _))
                {
                    // As the Android flyout renderer does: the back button closes an open drawer.
                    Drawers.Add(flyoutPage, null);
                    flyoutPage.BackButtonPressed += (sender, arguments) =>
                    {
                        if (flyoutPage.IsPresented && !flyoutPage.ShouldShowSplitMode)
                        {
                            flyoutPage.IsPresented = false;
                            arguments.Handled = true;
                        }
                    };
                }
            }
            if (chain.SequenceEqual(_shown))
            {
                return;
            }
            List<Page> gone = _shown.Where(p => !chain.Contains(p)).Reverse().ToList();
            List<Page> come = chain.Where(p => !_shown.Contains(p)).ToList();
            _shown = chain;
            foreach (Page page in gone)
            {
                try
                {
                    page.SendDisappearing();
                }
                catch (Exception e)
                {
                    HeadlessForms.Dispatcher.Report(e);
                }
            }
            foreach (Page page in come)
            {
                try
                {
                    page.SendAppearing();
                }
                catch (Exception e)
                {
                    HeadlessForms.Dispatcher.Report(e);
                }
            }
        }

        // A new app starts with nothing shown.
        internal static void Reset()
        {
            _shown = new List<Page>();
        }
    }
}
