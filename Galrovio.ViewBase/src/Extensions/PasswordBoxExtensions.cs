/*
 * Selects a range of a PasswordBox's text by invoking its non-public Select method through
 * reflection; if no such method is found, nothing happens.
 */
using System.Reflection;
using System.Windows.Controls;

namespace Braletor.Galrovio.UI.Extensions {
  public static class PasswordBoxExtensions {
    public static void Select(this PasswordBox passwordBox, int start, int length) {
      var methodInfo = passwordBox.GetType().GetMethod("Select",
        BindingFlags.Instance | BindingFlags.NonPublic);
      methodInfo?.Invoke(passwordBox, new object[] { start, length });
    }
  }
}
