// Stands in for the phone's network activity indicator: counts HttpClient requests under way so the screen waits for their replies.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Garsania.Phone
{
    // Listens to HttpClient's own diagnostic events (every HttpClient in the process, the app's included).
    sealed class PhoneNetwork : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly PhoneDispatcher _dispatcher;
        readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        PhoneNetwork(PhoneDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        internal static void Watch(PhoneDispatcher dispatcher)
        {
            var network = new PhoneNetwork(dispatcher);
            network._subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(network));
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                // New listeners can be announced on any thread, so the list is locked while one is
                // added.
                lock (_subscriptions)
                {
                    _subscriptions.Add(listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal)));
                }
            }
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                _dispatcher.BeginOutsideWork();
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                _dispatcher.EndOutsideWork();
            }
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }
    }
}
