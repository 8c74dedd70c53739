/*
 * Two attached properties for labels: GotSelected holds an ICommand, and IsSelected holds a flag
 * that starts false. Neither has a change callback, so setting them only stores the value for
 * bindings, triggers or code that read it.
 */
using System.Windows;
using System.Windows.Input;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public static class LabelProperty
    {
        public static DependencyProperty GotSelected = DependencyProperty.RegisterAttached("GotSelected", typeof (ICommand),
            typeof (LabelProperty),
            new PropertyMetadata());

        public static ICommand GetGotSelected(DependencyObject dependencyObject)
        {
            // Yields null until a command is set, because the metadata has no default value.
            return (ICommand) dependencyObject.GetValue(GotSelected);
        }

        /// <summary>
        /// Stores the command in GotSelected, where the getter above reads it.
        /// </summary>
        public static void SetGotSelected(DependencyObject dependencyObject, ICommand command)
        {
            dependencyObject.SetValue(GotSelected, command);
        }

        public static DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected", typeof (bool), typeof (LabelProperty),
                new UIPropertyMetadata(false));

        public static bool GetIsSelected(DependencyObject dependencyObject)
        {
            // An element that never had the flag set reads false, from the metadata default.
            return (bool) dependencyObject.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject dependencyObject, bool selected)
        {
            dependencyObject.SetValue(IsSelectedProperty, selected);
        }
    }
}
