/*
 * Attaches keyboard behavior to UI elements through two attached properties. KeyUpCommand routes
 * each KeyUp event of an element to an ICommand and passes the KeyEventArgs as the command
 * parameter. Shortcuts turns a collection of OperationEntity items into KeyBindings in the
 * element's InputBindings. Whenever a new collection is assigned, it removes the bindings that
 * match the gestures of the previous collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.Services
{
    public class KeyboardService
    {
        public static readonly DependencyProperty KeyUpCommandProperty =
            DependencyProperty.RegisterAttached(
                "KeyUpCommand",
                typeof(ICommand),
                typeof(KeyboardService),
                new PropertyMetadata((DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                {
                    if(!(o is UIElement element))
                    {
                        return;
                    }

                    var command = e.NewValue as ICommand;
                    if (command != null)
                    {
                        // Removing before adding keeps exactly one subscription, even when the
                        // command is replaced by another non-null command.
                        element.KeyUp -= Element_KeyUp;
                        element.KeyUp += Element_KeyUp;
                        return;
                    }

                    // A null or non-command value unhooks the handler, so later key releases are
                    // no longer forwarded.
                    element.KeyUp -= Element_KeyUp;
                }));

        /// <summary>
        /// The callback runs only when a different collection instance is assigned. Adding or
        /// removing items inside the same collection does not update the bindings.
        /// </summary>
        public static readonly DependencyProperty ShortcutsProperty =
            DependencyProperty.RegisterAttached(
                "Shortcuts",
                typeof(IEnumerable<OperationEntity>),
                typeof(KeyboardService),
                new PropertyMetadata((DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                {
                    UIElement element;
                    if ((element = o as UIElement) != null)
                    {
                        // 获取原来的命令
                        var bindings = element.InputBindings.OfType<InputBinding>().Where(binding => binding is KeyBinding).Cast<KeyBinding>().ToList();

                        IEnumerable<OperationEntity> oldOperations;
                        if ((oldOperations = e.OldValue as IEnumerable<OperationEntity>) != null)
                        {
                            oldOperations.Where(operation => operation.Shortcut != null).ToList().ForEach(operation =>
                            {
                                // 从命令中删除快捷键
                                var binding = bindings.FirstOrDefault(b => b.Modifiers == operation.Shortcut.Modifier && b.Key == operation.Shortcut.Key);
                                if (binding != null)
                                {
                                    element.InputBindings.Remove(binding);
                                }
                            });
                        }

                        IEnumerable<OperationEntity> newOperations;
                        if ((newOperations = e.NewValue as IEnumerable<OperationEntity>) != null)
                        {
                            // Operations whose Shortcut is null get no binding. Every other
                            // operation gets a new KeyBinding that invokes
                            // operation.Command.Command.
                            newOperations.Where(operation => operation.Shortcut != null).ToList().ForEach(operation =>
                            {
                                // 向命令赋快捷键
                                KeyBinding binding = new KeyBinding()
                                {
                                    Command = operation.Command.Command,
                                    Modifiers = operation.Shortcut.Modifier,
                                    Key = operation.Shortcut.Key
                                };
                                element.InputBindings.Add(binding);
                            });
                        }
                    }
                }));

        public static ICommand GetKeyUpCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(KeyUpCommandProperty);
        }

        public static void SetKeyUpCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(KeyUpCommandProperty, value);
        }

        public static IEnumerable<OperationEntity> GetShortcuts(DependencyObject obj)
        {
            return (IEnumerable<OperationEntity>)obj.GetValue(ShortcutsProperty);
        }

        public static void SetShortcuts(DependencyObject obj, IEnumerable<OperationEntity> value)
        {
            obj.SetValue(ShortcutsProperty, value);
        }

        private static void Element_KeyUp(object sender, KeyEventArgs e)
        {
            var element = sender as UIElement;
            if (element == null)
            {
                return;
            }

            ICommand command = GetKeyUpCommand(element);
            // CanExecute and Execute both receive the KeyEventArgs, so the command can inspect
            // which key was released.
            if (command != null && command.CanExecute(e))
            {
                command.Execute(e);
            }
        }
    }
}
