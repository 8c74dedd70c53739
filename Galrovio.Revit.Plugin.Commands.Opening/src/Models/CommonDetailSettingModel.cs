/*
 * Supplies the option lists for casing and opening-shape choices, one casing list for each host
 * kind (wall, beam, plates) and shape (circle, rectangle, ellipse). Each property builds its array
 * on first read and returns that same array afterwards, so selections that refer to its items keep
 * pointing at the same objects. Every casing list starts with the None choice; circle lists add
 * three casings, and rectangle and ellipse lists add one. Building a list only stores names in
 * CasingSymbolModel instances, so no document work happens until a model's CasingSymbol is read.
 */
using System.Linq;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Models
{
    public class CommonDetailSettingModel
    {
        /// <summary>
        /// Backing caches for the lists below, null until the matching property is first read.
        /// </summary>
        private CasingSymbolModel[] _beamCircleCasingSymbolModels;

        private CasingSymbolModel[] _beamEllipseCasingSymbolModels;

        private CasingSymbolModel[] _beamRectangleCasingSymbolModels;

        private OpeningShapesWrapper[] _openingShapesWrappers;

        private OpeningShapesWrapper[] _openingShapesWrappersWithoutAuto;

        private CasingSymbolModel[] _platesCircleCasingSymbolModels;

        private CasingSymbolModel[] _platesEllipseCasingSymbolModels;

        private CasingSymbolModel[] _platesRectangleCasingSymbolModels;

        private CasingSymbolModel[] _wallCircleCasingSymbolModels;

        private CasingSymbolModel[] _wallEllipseCasingSymbolModels;

        private CasingSymbolModel[] _wallRectangleCasingSymbolModels;

        public CasingSymbolModel[] BeamCircleCasingSymbolModels
        {
            get
            {
                // Four entries: None, ordinary, rigid waterproof and flexible waterproof. Every
                // name here must be a key of the CasingSymbolModel table, because its Thumbnail
                // looks the row up.
                return _beamCircleCasingSymbolModels ?? (_beamCircleCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_beam_circle_ordinary),
                        new CasingSymbolModel(Resources.nameof_casing_beam_circle_rigid_waterproof_a_type),
                        new CasingSymbolModel(Resources.nameof_casing_beam_circle_flex_waterproof_a_type)
                    });
            }
        }

        public CasingSymbolModel[] BeamEllipseCasingSymbolModels
        {
            get
            {
                // Two entries: None and the ordinary beam ellipse casing.
                return _beamEllipseCasingSymbolModels ?? (_beamEllipseCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_beam_ellipse_ordinary)
                    });
            }
        }

        public CasingSymbolModel[] BeamRectangleCasingSymbolModels
        {
            get
            {
                // Two entries: None and the ordinary beam rectangle casing.
                return _beamRectangleCasingSymbolModels ?? (_beamRectangleCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_beam_rectangle_ordinary)
                    });
            }
        }

        public OpeningShapesWrapper[] OpeningShapesWrappers
        {
            get
            {
                // Auto first, then Circle, Rectangle and Ellipse; the filtered list below keeps
                // this order.
                return _openingShapesWrappers ?? (_openingShapesWrappers = new[]
                    {
                        new OpeningShapesWrapper(OpeningShapes.Auto),
                        new OpeningShapesWrapper(OpeningShapes.Circle),
                        new OpeningShapesWrapper(OpeningShapes.Rectangle),
                        new OpeningShapesWrapper(OpeningShapes.Ellipse)
                    });
            }
        }

        public OpeningShapesWrapper[] OpeningShapesWrappersWithoutAuto
        {
            get
            {
                // Built from OpeningShapesWrappers, so reading it also creates that list; it holds
                // Circle, Rectangle and Ellipse in order and is cached on its own.
                return _openingShapesWrappersWithoutAuto ?? (_openingShapesWrappersWithoutAuto = OpeningShapesWrappers.Where(w => w.OpeningShape != OpeningShapes.Auto).ToArray());
            }
        }

        public CasingSymbolModel[] PlatesCircleCasingSymbolModels
        {
            get
            {
                // Same four-entry pattern as the beam circle list, using plates casing names.
                return _platesCircleCasingSymbolModels ?? (_platesCircleCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_plates_circle_ordinary),
                        new CasingSymbolModel(Resources.nameof_casing_plates_circle_rigid_waterproof_a_type),
                        new CasingSymbolModel(Resources.nameof_casing_plates_circle_flex_waterproof_a_type)
                    });
            }
        }

        public CasingSymbolModel[] PlatesEllipseCasingSymbolModels
        {
            get
            {
                // None plus the ordinary plates ellipse casing.
                return _platesEllipseCasingSymbolModels ?? (_platesEllipseCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_plates_ellipse_ordinary)
                    });
            }
        }

        public CasingSymbolModel[] PlatesRectangleCasingSymbolModels
        {
            get
            {
                // None plus the ordinary plates rectangle casing.
                return _platesRectangleCasingSymbolModels ?? (_platesRectangleCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_plates_rectangle_ordinary)
                    });
            }
        }

        public CasingSymbolModel[] WallCircleCasingSymbolModels
        {
            get
            {
                // Same four-entry pattern, using wall casing names.
                return _wallCircleCasingSymbolModels ?? (_wallCircleCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_wall_circle_ordinary),
                        new CasingSymbolModel(Resources.nameof_casing_wall_circle_rigid_waterproof_a_type),
                        new CasingSymbolModel(Resources.nameof_casing_wall_circle_flex_waterproof_a_type)
                    });
            }
        }

        public CasingSymbolModel[] WallEllipseCasingSymbolModels
        {
            get
            {
                // None plus the ordinary wall ellipse casing.
                return _wallEllipseCasingSymbolModels ?? (_wallEllipseCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_wall_ellipse_ordinary)
                    });
            }
        }

        public CasingSymbolModel[] WallRectangleCasingSymbolModels
        {
            get
            {
                // None plus the ordinary wall rectangle casing.
                return _wallRectangleCasingSymbolModels ?? (_wallRectangleCasingSymbolModels = new[]
                    {
                        new CasingSymbolModel(Resources.nameof_casing_none),
                        new CasingSymbolModel(Resources.nameof_casing_wall_rectangle_ordinary)
                    });
            }
        }
    }
}
