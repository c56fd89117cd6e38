/*
 * Ties a Xamarin.Forms behavior to the element it is attached to: it records that element and
 * copies the element's BindingContext onto the behavior. Behaviors do not inherit a
 * BindingContext, so without this copy, bindings declared on a behavior would not resolve.
 */
using System;
using Xamarin.Forms;

namespace Garsania.CustomViews
{
	public class BehaviorBase<T> : Behavior<T> where T : BindableObject
	{
		public T AssociatedObject { get; private set; }

		protected override void OnAttachedTo(T bindable)
		{
			base.OnAttachedTo(bindable);
			AssociatedObject = bindable;

			if (bindable.BindingContext != null)
				BindingContext = bindable.BindingContext;

			// Later context changes on the element are copied across through this handler until
			// detach removes it.
			bindable.BindingContextChanged += OnBindingContextChanged;
		}

		protected override void OnDetachingFrom(T bindable)
		{
			base.OnDetachingFrom(bindable);
			bindable.BindingContextChanged -= OnBindingContextChanged;
			AssociatedObject = null;
		}

		private void OnBindingContextChanged(object sender, EventArgs e)
		{
			OnBindingContextChanged();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			BindingContext = AssociatedObject.BindingContext;
		}
	}
}
