/*
 * Holds a sentence and a list of Xamarin.Essentials locales for data binding. Each setter stores
 * the new value and then raises PropertyChanged with that property's name, so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Garsania.Data;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home.ViewModels
{
    public class SentenceCommunicationVModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Sentence. Read and written only through the property, so every change
        /// goes through the notification below.
        /// </summary>
        private String sentence;
        private IEnumerable<Locale> localesList;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public String Sentence
        {
            get { return sentence; }

            set
            {
                // The value is stored before notifying, so listeners that read Sentence in their
                // handler see the new text. No equality check is made, so assigning the same value
                // still notifies.
                sentence = value;
                OnPropertyChanged("Sentence");
            }
        }

        public IEnumerable<Locale> LocalesList
        {
            get { return localesList; }

            set
            {
                localesList = value;
                OnPropertyChanged("LocalesList");
            }
        }
    }
}
