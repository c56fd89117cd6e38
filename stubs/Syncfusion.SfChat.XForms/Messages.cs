// Stand-in for Syncfusion's chat messages, their author, the typing indicator and the chat's event arguments.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Chat
{
    public class Author
    {
        public string Name { get; set; }

        public ImageSource Avatar { get; set; }
    }

    public interface IMessage
    {
        Author Author { get; set; }
    }

    /// <summary>
    /// No DateTime here, unlike the library's messages, so the chat's timestamp settings have no
    /// time to show.
    /// </summary>
    public class TextMessage : IMessage
    {
        public Author Author { get; set; }

        public string Text { get; set; }
    }

    public class HyperlinkMessage : TextMessage
    {
        public string Url { get; set; }
    }

    public enum AvatarViewType
    {
        Image,
        Initial
    }

    public class ChatTypingIndicator
    {
        public AvatarViewType AvatarViewType { get; set; }

        public string Text { get; set; }
    }

    public enum MessageShape
    {
        RoundedRectangle,
        Rectangle,
        TearDrop,
        DualTearDrop
    }

    public class SendMessageEventArgs : EventArgs
    {
        public SendMessageEventArgs(TextMessage message)
        {
            Message = message;
        }

        public TextMessage Message { get; }

        // Set by a handler that adds the message itself; otherwise the chat adds it to Messages.
        public bool Handled { get; set; }
    }

    public class MessageTappedEventArgs : EventArgs
    {
        public MessageTappedEventArgs(IMessage message)
        {
            Message = message;
        }

        public IMessage Message { get; }
    }

    public class MessageDoubleTappedEventArgs : EventArgs
    {
        public MessageDoubleTappedEventArgs(IMessage message)
        {
            Message = message;
        }

        public IMessage Message { get; }
    }
}
