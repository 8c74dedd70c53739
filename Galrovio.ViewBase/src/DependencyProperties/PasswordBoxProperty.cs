using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Galrovio.UI.Extensions;
using Window = System.Windows.Window;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    /// <summary>
    /// The class that contains all of the PasswordBox attached properties
    /// </summary>
    public class PasswordBoxProperty : DependencyObject
    {
        /// <summary>
        /// Virtual-key code for CAPS LOCK; it indexes the 256-byte array filled by
        /// GetKeyboardState.
        /// </summary>
        private const int CapsLockKey = 20;

        /// <summary>
        /// Reads the calling thread's keyboard state into a 256-byte buffer, one byte per virtual
        /// key; the return value is not checked here.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetKeyboardState(byte[] pbKeyState);

        /// <summary>
        /// Attached property for telling whether the password is empty
        /// </summary>
        public static readonly DependencyProperty HasPasswordProperty =
            DependencyProperty.RegisterAttached("HasPassword",
                typeof (bool),
                typeof (PasswordBoxProperty),
                new UIPropertyMetadata(false));

        /// <summary>
        /// A static function to tell whether we can retrieve the HasPasswordProperty value
        /// </summary>
        /// <param name="obj">The object we are trying to get the value from</param>
        /// <returns>Boolean value for if the object has this value</returns>
        public static bool GetHasPassword(DependencyObject obj)
        {
            return (bool) obj.GetValue(HasPasswordProperty);
        }

        /// <summary>
        /// Sets the value for the has password property
        /// </summary>
        /// <param name="obj">Object we are setting the has password value to</param>
        /// <param name="value">The boolean value with which we want to set to</param>
        public static void SetHasPassword(DependencyObject obj, bool value)
        {
            obj.SetValue(HasPasswordProperty, value);
        }

        /// <summary>
        /// Attached property for tracking whether the CAPS LOCK key is on
        /// </summary>
        public static DependencyProperty IsCapsLockedProperty =
            DependencyProperty.RegisterAttached("IsCapsLocked",
                typeof (bool),
                typeof (PasswordBoxProperty),
                new UIPropertyMetadata());

        /// <summary>
        /// Static method for getting the IsCapsLocked value
        /// </summary>
        /// <param name="obj">Object we want to retrieve the value from</param>
        /// <returns>Boolean of whether IsCapsLocked is true or false</returns>
        public static bool GetIsCapsLocked(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsCapsLockedProperty);
        }

        /// <summary>
        /// Sets the isCapsLocked value
        /// </summary>
        /// <param name="obj">Object we are setting the value to</param>
        /// <param name="value">The boolean value we are going to set to</param>        
        public static void SetIsCapsLocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCapsLockedProperty, value);
        }

        /// <summary>
        /// Attached property for tracking whether we should monitor the CapsLockProperty value
        /// </summary>
        public static readonly DependencyProperty IsMonitoringProperty =
            DependencyProperty.RegisterAttached("IsMonitoring",
                typeof (bool),
                typeof (PasswordBoxProperty),
                new UIPropertyMetadata(false, OnIsMonitoringChanged));

        /// <summary>
        /// Static function for handling any changes to the IsMonitoringProperty value
        /// </summary>
        /// <param name="obj">The object we are monitoring the value for</param>
        /// <param name="e">The value change the object went through as a DependencyPropertyChangedEventArgs</param>        
        private static void OnIsMonitoringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Attaching this property to anything other than a PasswordBox is a silent no-op.
            var passwordBox = obj as PasswordBox;

            if (passwordBox == null)
            {
                return;
            }

            if ((bool) e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
                // Seeds HasPassword at attach time, because PasswordChanged only fires on later
                // edits and a box that already holds text would otherwise report false.
                SetHasPassword(passwordBox, passwordBox.Password.Length > 0);

                // A box inside a UserControl may not yet be in a window's visual tree, so the
                // control's HostingWindow attached value is used as a fallback; if neither
                // resolves, caps-lock tracking on key-up and activation is not wired.
                var window = Window.GetWindow(obj) ?? UserControlProperty.GetHostingWindow(MahApps.Metro.Specialized.Controls.TreeHelper.TryFindParent<UserControl>(obj));
                if (window != null)
                {
                    // These are static handlers on the window, so each monitored box in the same
                    // window subscribes them again; they act on every PasswordBox found in the
                    // window, not only on this one.
                    window.KeyUp += Window_KeyUp;
                    window.Activated += Window_Activated;                       
                }
            }
            else
            {
                passwordBox.PasswordChanged -= PasswordChanged;

                // Detaching looks up the window only through the visual tree, not through
                // HostingWindow, so handlers added via the UserControl fallback are not removed on
                // this path.
                var window = MahApps.Metro.Specialized.Controls.TreeHelper.TryFindParent<Window>(obj);
                if (window != null)
                {
                    window.KeyUp -= Window_KeyUp;
                    window.Activated -= Window_Activated;
                }                
            }
        }

        /// <summary>
        /// Static function for getting the IsMonitoringProperty value
        /// </summary>
        /// <param name="obj">The object we want to see if we are monitoring the value for</param>
        public static bool GetIsMonitoring(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsMonitoringProperty);
        }

        /// <summary>
        /// Sets the IsMonitoring value to an object
        /// </summary>
        /// <param name="obj">The object we are setting the IsMonitoring value to</param>
        /// <param name="value">The boolean value representing if we are monitoring the IsMonitoring value or not</param>        
        public static void SetIsMonitoring(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }

        /// <summary>
        /// Attached property for tracking the password length
        /// </summary>
        public static readonly DependencyProperty PasswordLengthProperty =
            DependencyProperty.RegisterAttached("PasswordLength",
                typeof (int),
                typeof (PasswordBoxProperty),
                new UIPropertyMetadata(0));

        /// <summary>
        /// Static function for retrieving the password length
        /// </summary>
        /// <param name="obj">Object we are wanting the password length property from</param>
        /// <returns>An integer representing the length of the password</returns>
        public static int GetPasswordLength(DependencyObject obj)
        {
            return (int) obj.GetValue(PasswordLengthProperty);
        }

        /// <summary>
        /// Sets the password length to an object
        /// </summary>
        /// <param name="obj">The object we are setting the length to</param>
        /// <param name="value">The int representing the length of the password</param>        
        public static void SetPasswordLength(DependencyObject obj, int value)
        {
            obj.SetValue(PasswordLengthProperty, value);
        }

        /// <summary>
        /// Attached property to tell us the password text
        /// </summary>
        public static readonly DependencyProperty PasswordTextProperty =
            DependencyProperty.RegisterAttached("PasswordText",
                typeof (string),
                typeof (PasswordBoxProperty),
                new FrameworkPropertyMetadata(string.Empty,
                    (o, e) =>
                    {
                        // The callback ignores non-PasswordBox targets, so the value is stored but
                        // has no visible effect there.
                        if (o as PasswordBox == null)
                        {
                            return;
                        }
                        var passwordBox = o as PasswordBox;
                        if (passwordBox.Password == (string) e.NewValue)
                        {
                            return;
                        }
                        // Setting Password raises PasswordChanged, which writes PasswordText back
                        // with the same string; the equal value stops the change callback from
                        // running again.
                        passwordBox.Password = (string) e.NewValue;
                        // Places the caret at the stored PasswordLength. When the binding pushes a
                        // new value, the length is updated by PasswordChanged during the
                        // assignment above, so the caret lands at the end of the new text.
                        passwordBox.Select(GetPasswordLength(passwordBox), 0);
                    })
                {
                    // Two-way by default so a plain binding in markup carries user edits back to
                    // the source without Mode=TwoWay.
                    BindsTwoWayByDefault = true
                });

        /// <summary>
        /// Static method for retrieving the password text
        /// </summary>
        /// <param name="obj">Object we are trying to retrieve the password from</param>
        /// <returns>String representing the password from the PasswordBox</returns>
        public static string GetPasswordText(DependencyObject obj)
        {
            return (string) obj.GetValue(PasswordTextProperty);
        }

        /// <summary>
        /// Static method for setting the password text
        /// </summary>
        /// <param name="obj">Object we are setting the text of the password to if need be for Attached Property Data Binding</param>
        /// <param name="value">The password value as a string</param>        
        public static void SetPasswordText(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordTextProperty, value);
        }

        /// <summary>
        /// Attached property for our PromptText
        /// </summary>
        public static readonly DependencyProperty PromptTextProperty =
            DependencyProperty.RegisterAttached("PromptText",
                typeof (string),
                typeof (PasswordBoxProperty),
                new UIPropertyMetadata(string.Empty, PromptTextPropertyChanged));

        /// <summary>
        /// Static method for getting the prompt text value for the property
        /// </summary>
        /// <param name="obj">Object we are trying to retrieve the value from</param>
        /// <returns>String representing the prompt text</returns>
        public static string GetPromptText(DependencyObject obj)
        {
            return (string) obj.GetValue(PromptTextProperty);
        }

        /// <summary>
        /// Static method for setting the prompt text value for the property
        /// </summary>
        /// <param name="obj">Object we are setting the prompt text to</param>
        /// <param name="value">String representing what we want to display in the password box</param>        
        public static void SetPromptText(DependencyObject obj, string value)
        {
            obj.SetValue(PromptTextProperty, value);
        }

        /// <summary>
        /// Reads live keyboard state on every access rather than caching it, so it reflects the
        /// toggle at the moment of the event.
        /// </summary>
        public static bool CapsLockStatus
        {
            get
            {
                var keys = new byte[256];
                GetKeyboardState(keys);

                // The toggle state sits in the low bit of the key's byte; this compares the whole
                // byte to 1, so a byte with the high (pressed) bit also set, e.g. 0x81, reads as
                // false.
                return keys[CapsLockKey] == 1;
            }
        }

        #region Events

        private static void PasswordBox_FocusChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            // Focus changes refresh the caps-lock flag, since the key may have been toggled while
            // another control or window had focus.
            SetIsCapsLocked(passwordBox, CapsLockStatus);
            if (passwordBox.IsFocused)
            {
                // The prompt hides whenever the box has focus, even if it is empty.
                ShowPromptText(passwordBox, "", false);
            }
            else
            {
                ValidatePromptTextVisibility(passwordBox);
            }
        }

        private static void PasswordBoxOnPasswordChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            SetIsCapsLocked(passwordBox, CapsLockStatus);
            ValidatePromptTextVisibility(passwordBox);
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            SetPasswordText(passwordBox, passwordBox.Password);
            SetPasswordLength(passwordBox, passwordBox.Password.Length);
            SetHasPassword(passwordBox, passwordBox.Password.Length > 0);
        }
        #endregion

        #region EventHandling
        /// <summary>
        /// Handlers are added only when the new prompt is non-blank, and nothing is ever removed,
        /// so setting a non-blank prompt twice subscribes the handlers twice.
        /// </summary>
        private static void PromptTextPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
            {
                var passwordBox = sender as PasswordBox;
                if (passwordBox == null)
                {
                    return;
                }
                passwordBox.PasswordChanged += PasswordBoxOnPasswordChanged;
                passwordBox.GotFocus += PasswordBox_FocusChanged;
                passwordBox.LostFocus += PasswordBox_FocusChanged;
                // The prompt is first drawn on Loaded because ActualWidth and ActualHeight are
                // zero before layout; the lambda captures the prompt value from this change, not
                // later ones.
                passwordBox.Loaded += (p, a) => ShowPromptText(passwordBox, e.NewValue.ToString(), true);
            }
        }

        /// <summary>
        /// The prompt is drawn as the control's Background via a VisualBrush of a Label, so it sits
        /// behind the typed text; hiding it replaces the background with Transparent, discarding
        /// any styled background.
        /// </summary>
        private static void ShowPromptText(Control box, string text, bool show)
        {
            if (show)
            {
                box.Background = new VisualBrush(new Label
                {
                    Content = text,
                    FontSize = box.FontSize,
                    FontFamily = box.FontFamily,
                    FontStyle = box.FontStyle,
                    FontWeight = box.FontWeight,
                    FontStretch = box.FontStretch,
                    Foreground = new SolidColorBrush(Color.FromRgb(100, 100, 100)),
                    VerticalAlignment = VerticalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = box.ActualWidth,
                    Height = box.ActualHeight,
                    Background = Brushes.Transparent
                })
                {
                    // Stretch.None keeps the label at its own size so the prompt font is not
                    // scaled to the box.
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Center,
                };
            }
            else
            {
                box.Background = Brushes.Transparent;
            }
        }

        private static void ValidatePromptTextVisibility(PasswordBox pbox)
        {
            // The prompt shows only when the password is empty or whitespace.
            ShowPromptText(pbox, PasswordBoxProperty.GetPromptText(pbox), string.IsNullOrWhiteSpace(pbox.Password));
        }

        private static void Window_Activated(object sender, EventArgs e)
        {
            var window = sender as Window;
            // Every PasswordBox in the window's tree is updated.
            if (window == null)
            {
                return;
            }
            foreach (var passwordBox in MahApps.Metro.Specialized.Controls.TreeHelper.FindChildren<PasswordBox>(window, true))
            {
                SetIsCapsLocked(passwordBox, CapsLockStatus);
            }
        }

        private static void Window_KeyUp(object sender, KeyEventArgs e)
        {
            var window = sender as Window;
            if (window == null)
            {
                return;
            }
            // Only the Caps Lock key itself triggers a refresh, keeping the tree search off the
            // common path.
            switch (e.Key)
            {
                case Key.Capital:
                    foreach (var passwordBox in MahApps.Metro.Specialized.Controls.TreeHelper.FindChildren<PasswordBox>(window, true))
                    {
                        SetIsCapsLocked(passwordBox, CapsLockStatus);
                    }
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }
        #endregion
    }
}
