/*
 * Registers two attached properties with static get/set pairs for markup, a GotSelected command
 * and an IsSelected flag. Neither has a change callback, so they only store values for bindings or
 * other code to read.
 */
using System.Windows;
using System.Windows.Input;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    public class UIElementProperty
    {
        /// <summary>
        /// GotSelected holds an ICommand; its accessors read and write it.
        /// </summary>
        public static DependencyProperty GotSelected =
            DependencyProperty.RegisterAttached("GotSelected",
                typeof (ICommand), typeof (UIElementProperty),
                new PropertyMetadata());

        /// <summary>
        /// IsSelected defaults to false.
        /// </summary>
        public static DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected", typeof (bool), typeof (UIElementProperty),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Returns null when no command has been set, since the metadata gives no default.
        /// </summary>
        public static ICommand GetGotSelected(DependencyObject dependencyObject)
        {
            return (ICommand) dependencyObject.GetValue(GotSelected);
        }

        public static void SetGotSelected(DependencyObject dependencyObject, ICommand command)
        {
            dependencyObject.SetValue(GotSelected, command);
        }

        public static bool GetIsSelected(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(IsSelectedProperty);
        }

        /// <summary>
        /// The value is stored as given; nothing here reacts to it.
        /// </summary>
        public static void SetIsSelected(DependencyObject dependencyObject, bool selected)
        {
            dependencyObject.SetValue(IsSelectedProperty, selected);
        }
    }
}
