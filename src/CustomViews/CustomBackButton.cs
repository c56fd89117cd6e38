/*
 * A ContentPage subclass that stores a bindable flag, false by default and bound one way, plus an
 * Action slot; this class only holds them and invokes neither.
 */
using System;
using Xamarin.Forms;

namespace Garsania.CustomViews
{
	public class CustomBackButton : ContentPage
	{
		public static readonly BindableProperty EnableBackButtonOverrideProperty =
		BindableProperty.Create("EnableBackButtonOverride", typeof(bool), typeof(CustomBackButton), false, BindingMode.OneWay);


		public System.Action CustomBackButtonAction { get; set; }

		public bool EnableBackButtonOverride
		{
			get
			{
				return (bool)GetValue(EnableBackButtonOverrideProperty);
			}
			set
			{
				SetValue(EnableBackButtonOverrideProperty, value);
			}
		}

	}
}
