/*
 * An Entry behavior that moves focus to TargetElement when the entry raises Completed, usually
 * when the user presses return; with no target set, nothing happens.
 */
using System;
using Xamarin.Forms;

namespace Garsania.CustomViews
{
    public class SetFocusOnEntryCompletedBehavior : BehaviorBase<Entry>
    {
        public static readonly BindableProperty TargetElementProperty =
            BindableProperty.Create(nameof(TargetElement), typeof(VisualElement), typeof(SetFocusOnEntryCompletedBehavior), defaultValue: default(VisualElement));

        public VisualElement TargetElement
        {
            get { return (VisualElement)GetValue(TargetElementProperty); }
            set { SetValue(TargetElementProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            // base.OnAttachedTo must run first because it sets AssociatedObject, which this line
            // reads.
            AssociatedObject.Completed += Entry_Completed;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            // Unsubscribing must come before base.OnDetachingFrom, which sets AssociatedObject to
            // null and would make this line throw.
            AssociatedObject.Completed -= Entry_Completed;
            base.OnDetachingFrom(bindable);
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            TargetElement?.Focus();
        }
    }
}
