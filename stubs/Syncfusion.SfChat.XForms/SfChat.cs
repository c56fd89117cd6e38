// Stand-in for Syncfusion's SfChat: each message of Messages as a label ("Author: text"; a link message can be tapped), the typing indicator, an editor and a Send button that raises SendMessage.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Chat
{
    public class SfChat : ContentView
    {
        public static readonly BindableProperty MessagesProperty =
            BindableProperty.Create(nameof(Messages), typeof(object), typeof(SfChat), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfChat)bindable).OnMessagesChanged(oldValue, newValue));

        public static readonly BindableProperty CurrentUserProperty =
            BindableProperty.Create(nameof(CurrentUser), typeof(Author), typeof(SfChat), null);

        public static readonly BindableProperty TypingIndicatorProperty =
            BindableProperty.Create(nameof(TypingIndicator), typeof(ChatTypingIndicator), typeof(SfChat), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfChat)bindable).Refresh());

        public static readonly BindableProperty ShowTypingIndicatorProperty =
            BindableProperty.Create(nameof(ShowTypingIndicator), typeof(bool), typeof(SfChat), false,
                propertyChanged: (bindable, oldValue, newValue) => ((SfChat)bindable).Refresh());

        /// <summary>
        /// A plain StackLayout with no ScrollView, so a long conversation is not scrolled to its
        /// newest message as the library's chat list is.
        /// </summary>
        readonly StackLayout messageList = new StackLayout();
        readonly Label typingLabel = new Label();
        readonly Button sendButton = new Button { Text = "Send" };

        public SfChat()
        {
            Editor = new Editor { Placeholder = "Type a message" };
            sendButton.Clicked += (sender, e) => Send();
            Content = new StackLayout
            {
                Children =
                {
                    messageList,
                    typingLabel,
                    Editor,
                    sendButton
                }
            };
            Refresh();
        }

        public event EventHandler<SendMessageEventArgs> SendMessage;

        public event EventHandler<MessageTappedEventArgs> MessageTapped;

        // The box the user types in.
        public Editor Editor { get; }

        // A list of TextMessage / HyperlinkMessage (an ObservableCollection is followed as it changes).
        public object Messages
        {
            get { return GetValue(MessagesProperty); }
            set { SetValue(MessagesProperty, value); }
        }

        // The user of this phone: the author of what is sent.
        public Author CurrentUser
        {
            get { return (Author)GetValue(CurrentUserProperty); }
            set { SetValue(CurrentUserProperty, value); }
        }

        public ChatTypingIndicator TypingIndicator
        {
            get { return (ChatTypingIndicator)GetValue(TypingIndicatorProperty); }
            set { SetValue(TypingIndicatorProperty, value); }
        }

        public bool ShowTypingIndicator
        {
            get { return (bool)GetValue(ShowTypingIndicatorProperty); }
            set { SetValue(ShowTypingIndicatorProperty, value); }
        }

        /// <summary>
        /// This and the display settings below are only stored; Refresh draws each message as a
        /// plain label, without the bubble shape, time breaks, timestamps or avatars the library's
        /// chat draws.
        /// </summary>
        public bool ShowTimeBreak { get; set; }

        public MessageShape MessageShape { get; set; }

        public bool ShowIncomingMessageTimestamp { get; set; }

        public bool ShowOutgoingMessageAvatar { get; set; }

        public bool ShowOutgoingMessageTimestamp { get; set; }

        public string IncomingMessageTimestampFormat { get; set; }

        public string OutgoingMessageTimestampFormat { get; set; }

        // Raises SendMessage with the typed text; unless a handler marks it Handled, the message
        // joins Messages and the editor is cleared.
        void Send()
        {
            if (string.IsNullOrWhiteSpace(Editor.Text))
            {
                return;
            }
            var message = new TextMessage { Author = CurrentUser, Text = Editor.Text };
            var args = new SendMessageEventArgs(message);
            SendMessage?.Invoke(this, args);
            if (!args.Handled)
            {
                if (Messages is IList list)
                {
                    list.Add(message);
                }
                Editor.Text = string.Empty;
            }
        }

        void OnMessagesChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= MessagesCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += MessagesCollectionChanged;
            }
            Refresh();
        }

        void MessagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        void Refresh()
        {
            messageList.Children.Clear();
            foreach (var message in (Messages as IEnumerable ?? new object[0]).OfType<IMessage>().ToList())
            {
                var text = message is TextMessage textMessage ? textMessage.Text : string.Empty;
                var label = new Label { Text = (message.Author?.Name ?? string.Empty) + ": " + text };
                if (message is HyperlinkMessage link)
                {
                    label.Text += " (" + link.Url + ")";
                }
                var tap = new TapGestureRecognizer();
                IMessage tapped = message;
                tap.Tapped += (sender, e) => MessageTapped?.Invoke(this, new MessageTappedEventArgs(tapped));
                label.GestureRecognizers.Add(tap);
                messageList.Children.Add(label);
            }
            typingLabel.Text = ShowTypingIndicator ? TypingIndicator?.Text ?? "typing..." : string.Empty;
            typingLabel.IsVisible = ShowTypingIndicator;
        }
    }
}
