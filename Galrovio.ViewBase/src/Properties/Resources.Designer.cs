namespace Braletor.Galrovio.UI.Properties
{
    using System;

    /// <summary>
    /// 强类型资源类 (Resources.resx)
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Braletor.Galrovio.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap wrong_12_8d8d8d
        {
            get
            {
                object obj = ResourceManager.GetObject("wrong_12_8d8d8d", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
