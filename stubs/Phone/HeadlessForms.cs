// Stands in for Forms.Init and LoadApplication of the Android platform project: sets up Xamarin.Forms to run without a phone.
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Garsania.Phone
{
    public static class HeadlessForms
    {
        static readonly object Gate = new object();
        static PhoneDispatcher _dispatcher;
        static Application _hooked;

        // The phone's UI thread. All page work runs there.
        public static PhoneDispatcher Dispatcher
        {
            get
            {
                if (_dispatcher == null)
                {
                    throw new InvalidOperationException("HeadlessForms.Init has not been called.");
                }
                return _dispatcher;
            }
        }

        // Where the platform keeps modal pages.
        public static HeadlessNavigation Navigation { get; } = new HeadlessNavigation();

        public static bool IsInitialized => _dispatcher != null;

        // Sets up the platform once per process; a later call only moves the data folder.
        // dataFolder null: PhoneSettings.DataFolder as it is (GARSANIA_DATA or its default). The platform's
        // stores (Application.Properties, isolated storage) read PhoneSettings.DataFolder when used.
        public static void Init(string dataFolder = null)
        {
            if (dataFolder != null)
            {
                PhoneSettings.DataFolder = dataFolder;
            }
            lock (Gate)
            {
                if (_dispatcher != null)
                {
                    return;
                }
                _dispatcher = new PhoneDispatcher();
                _dispatcher.Invoke(() =>
                {
                    Device.PlatformServices = new PhonePlatformServices(_dispatcher);
                    Device.Info = new PhoneDeviceInfo();
                    Device.SetIdiom(TargetIdiom.Phone);
                    Device.SetFlowDirection(FlowDirection.LeftToRight);
                    DependencyService.RegisterSingleton<ISystemResourcesProvider>(new PhoneSystemResourcesProvider());
                    DependencyService.RegisterSingleton<IDeserializer>(new PhoneDeserializer());
                    // As Forms.Init does: finds [assembly: Dependency], ExportEffect and ExportFont attributes, and the CSS style properties.
                    Registrar.RegisterAll(Array.Empty<Type>());
                    PhoneDialogs.Subscribe();
                    DeviceServices.Register();
                });
                _dispatcher.Idle += PageTracker.Sync;
                PhoneNetwork.Watch(_dispatcher);
            }
        }

        // Creates the app on the UI thread and starts it as LoadApplication and the activity's OnStart do.
        public static Application StartApplication(Func<Application> createApplication)
        {
            if (createApplication == null)
            {
                throw new ArgumentNullException(nameof(createApplication));
            }
            Init();
            Application app = Dispatcher.Invoke(() =>
            {
                Unhook();
                PageTracker.Reset();
                PhoneDialogs.Clear();
                Navigation.Clear();
                Application created = createApplication();
                Application.Current = created;
                Hook(created);
                created.SendStart();
                return created;
            });
            Dispatcher.WaitIdle();
            return app;
        }

        static void Hook(Application app)
        {
            app.NavigationProxy.Inner = Navigation;
            app.PropertyChanged += OnApplicationPropertyChanged;
            _hooked = app;
        }

        static void Unhook()
        {
            if (_hooked != null)
            {
                _hooked.PropertyChanged -= OnApplicationPropertyChanged;
                if (_hooked.NavigationProxy.Inner == Navigation)
                {
                    _hooked.NavigationProxy.Inner = null;
                }
                _hooked = null;
            }
        }

        static void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                Navigation.Clear();
            }
        }
    }
}
