namespace Braletor.Galrovio.Revit.Plugin.Commands.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Braletor.Galrovio.Revit.Plugin.Commands.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap icon_cad_opening {
            get {
                object obj = ResourceManager.GetObject("icon_cad_opening", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_arrow_to_down {
            get {
                object obj = ResourceManager.GetObject("icon_arrow_to_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icon_arrow_to_up {
            get {
                object obj = ResourceManager.GetObject("icon_arrow_to_up", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_none {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_none", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_wall_circle_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_wall_circle_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_wall_circle_rigid_waterproof_a_type {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_wall_circle_rigid_waterproof_a_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_wall_circle_flex_waterproof_a_type {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_wall_circle_flex_waterproof_a_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_wall_rectangle_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_wall_rectangle_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_wall_ellipse_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_wall_ellipse_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_beam_circle_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_beam_circle_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_beam_circle_rigid_waterproof_a_type {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_beam_circle_rigid_waterproof_a_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_beam_circle_flex_waterproof_a_type {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_beam_circle_flex_waterproof_a_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_beam_rectangle_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_beam_rectangle_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_beam_ellipse_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_beam_ellipse_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_plates_circle_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_plates_circle_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_plates_circle_rigid_waterproof_a_type {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_plates_circle_rigid_waterproof_a_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_plates_circle_flex_waterproof_a_type {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_plates_circle_flex_waterproof_a_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_plates_rectangle_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_plates_rectangle_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap thumbnail_casing_plates_ellipse_ordinary {
            get {
                object obj = ResourceManager.GetObject("thumbnail_casing_plates_ellipse_ordinary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string nameof_casing_none {
            get {
                return ResourceManager.GetString("nameof_casing_none", resourceCulture);
            }
        }

        internal static string nameof_casing_wall_circle_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_wall_circle_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_wall_circle_rigid_waterproof_a_type {
            get {
                return ResourceManager.GetString("nameof_casing_wall_circle_rigid_waterproof_a_type", resourceCulture);
            }
        }

        internal static string nameof_casing_wall_circle_flex_waterproof_a_type {
            get {
                return ResourceManager.GetString("nameof_casing_wall_circle_flex_waterproof_a_type", resourceCulture);
            }
        }

        internal static string nameof_casing_wall_rectangle_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_wall_rectangle_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_wall_ellipse_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_wall_ellipse_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_beam_circle_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_beam_circle_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_beam_circle_rigid_waterproof_a_type {
            get {
                return ResourceManager.GetString("nameof_casing_beam_circle_rigid_waterproof_a_type", resourceCulture);
            }
        }

        internal static string nameof_casing_beam_circle_flex_waterproof_a_type {
            get {
                return ResourceManager.GetString("nameof_casing_beam_circle_flex_waterproof_a_type", resourceCulture);
            }
        }

        internal static string nameof_casing_beam_rectangle_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_beam_rectangle_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_beam_ellipse_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_beam_ellipse_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_plates_circle_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_plates_circle_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_plates_circle_rigid_waterproof_a_type {
            get {
                return ResourceManager.GetString("nameof_casing_plates_circle_rigid_waterproof_a_type", resourceCulture);
            }
        }

        internal static string nameof_casing_plates_circle_flex_waterproof_a_type {
            get {
                return ResourceManager.GetString("nameof_casing_plates_circle_flex_waterproof_a_type", resourceCulture);
            }
        }

        internal static string nameof_casing_plates_rectangle_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_plates_rectangle_ordinary", resourceCulture);
            }
        }

        internal static string nameof_casing_plates_ellipse_ordinary {
            get {
                return ResourceManager.GetString("nameof_casing_plates_ellipse_ordinary", resourceCulture);
            }
        }

        internal static string nameof_opening_wall_circle {
            get {
                return ResourceManager.GetString("nameof_opening_wall_circle", resourceCulture);
            }
        }

        internal static string nameof_opening_wall_rectangle {
            get {
                return ResourceManager.GetString("nameof_opening_wall_rectangle", resourceCulture);
            }
        }

        internal static string nameof_opening_wall_ellipse {
            get {
                return ResourceManager.GetString("nameof_opening_wall_ellipse", resourceCulture);
            }
        }

        internal static string nameof_opening_beam_circle {
            get {
                return ResourceManager.GetString("nameof_opening_beam_circle", resourceCulture);
            }
        }

        internal static string nameof_opening_beam_rectangle {
            get {
                return ResourceManager.GetString("nameof_opening_beam_rectangle", resourceCulture);
            }
        }

        internal static string nameof_opening_beam_ellipse {
            get {
                return ResourceManager.GetString("nameof_opening_beam_ellipse", resourceCulture);
            }
        }

        internal static string nameof_opening_floor_circle {
            get {
                return ResourceManager.GetString("nameof_opening_floor_circle", resourceCulture);
            }
        }

        internal static string nameof_opening_floor_rectangle {
            get {
                return ResourceManager.GetString("nameof_opening_floor_rectangle", resourceCulture);
            }
        }

        internal static string nameof_opening_floor_ellipse {
            get {
                return ResourceManager.GetString("nameof_opening_floor_ellipse", resourceCulture);
            }
        }

        internal static string nameof_opening_ceiling_circle {
            get {
                return ResourceManager.GetString("nameof_opening_ceiling_circle", resourceCulture);
            }
        }

        internal static string nameof_opening_ceiling_rectangle {
            get {
                return ResourceManager.GetString("nameof_opening_ceiling_rectangle", resourceCulture);
            }
        }

        internal static string nameof_opening_ceiling_ellipse {
            get {
                return ResourceManager.GetString("nameof_opening_ceiling_ellipse", resourceCulture);
            }
        }

        internal static string nameof_opening_roof_circle {
            get {
                return ResourceManager.GetString("nameof_opening_roof_circle", resourceCulture);
            }
        }

        internal static string nameof_opening_roof_rectangle {
            get {
                return ResourceManager.GetString("nameof_opening_roof_rectangle", resourceCulture);
            }
        }

        internal static string nameof_opening_roof_ellipse {
            get {
                return ResourceManager.GetString("nameof_opening_roof_ellipse", resourceCulture);
            }
        }
    }
}
