/*
 * A WebView that carries a bindable Uri string, null by default, and holds one string callback.
 * Registering replaces any earlier callback, Cleanup drops it, and InvokeAction passes data to it.
 */
using System;
using Xamarin.Forms;

namespace Garsania.CustomViews
{
	public class HybridWebView : WebView
	{
		public static readonly BindableProperty UriProperty =
		BindableProperty.Create(propertyName: "Uri",
		  returnType: typeof(string),
		  declaringType: typeof(HybridWebView),
		  defaultValue: default(string));
		public string Uri
		{
			get { return (string)GetValue(UriProperty); }
			set { SetValue(UriProperty, value); }
		}
		private Action<string> action;

		public void RegisterAction(Action<string> callback)
		{
			action = callback;
		}

		public void Cleanup()
		{
			action = null;
		}

		public void InvokeAction(string data)
		{
			// A missing callback or null data makes the call a silent no-op, so calls made after
			// Cleanup do nothing.
			if (action == null || data == null)
			{
				return;
			}
			action.Invoke(data);
		}

	}
}
