/*
 * Represents one casing family choice, keyed by its family name, and resolves it to a FamilySymbol
 * in the active Revit document. A static table maps each known family name to an embedded resource
 * name and a thumbnail bitmap. The instance properties look up their row by CasingFamilyName, so
 * the name must be one of the table keys. Reading CasingSymbol first searches the document for a
 * family of that name; if none is found, it writes the embedded family bytes to a file, loads it
 * and renames it, so later lookups find the loaded family.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Core.Interfaces;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Models
{
    public class CasingSymbolModel : RevitContextObject
    {
        /// <summary>
        /// Static lookup of every casing this model knows, keyed by family name; the None row has
        /// no resource name.
        /// </summary>
        private static readonly DataTable CasingSymbolResourcesTable;

        /// <summary>
        /// Column names of that table, set in the static constructor before the columns are built.
        /// </summary>
        private static readonly string ColFamilyName;

        private static readonly string ColCasingResourceNameWithoutVersion;

        private static readonly string ColThumbNail;

        /// <summary>
        /// Caches for the lazily computed properties; each stays null until its first successful
        /// read.
        /// </summary>
        private FamilySymbol _casingSymbol;

        private string _displayName;

        private IRuntime _runtime;

        private ImageSource _thumbnail;

        static CasingSymbolModel()
        {
            CasingSymbolResourcesTable = new DataTable();

            ColFamilyName = "familyName";
            ColCasingResourceNameWithoutVersion = "resourceName";
            ColThumbNail = "thumbnail";

            CasingSymbolResourcesTable.Columns.Add(new DataColumn(ColFamilyName, typeof(string)));
            CasingSymbolResourcesTable.Columns.Add(new DataColumn(ColCasingResourceNameWithoutVersion, typeof(string)));
            CasingSymbolResourcesTable.Columns.Add(new DataColumn(ColThumbNail, typeof(Bitmap)));

            // The primary key on the family name makes Rows.Find work and makes adding a second
            // row with the same name throw.
            CasingSymbolResourcesTable.PrimaryKey = new[]
                {
                    CasingSymbolResourcesTable.Columns[ColFamilyName]
                };

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_none, null, Resources.thumbnail_casing_none);

            // The resource name is the member name with its leading n, a, m, e, o, f and _
            // characters stripped. TrimStart treats its argument as a set of characters, not a
            // prefix, so nameof_casing_wall_circle_ordinary becomes casing_wall_circle_ordinary
            // only because the following letter c is not in that set.
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_wall_circle_ordinary, nameof(Resources.nameof_casing_wall_circle_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_wall_circle_ordinary);
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_wall_circle_rigid_waterproof_a_type, nameof(Resources.nameof_casing_wall_circle_rigid_waterproof_a_type).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_wall_circle_rigid_waterproof_a_type);
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_wall_circle_flex_waterproof_a_type, nameof(Resources.nameof_casing_wall_circle_flex_waterproof_a_type).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_wall_circle_flex_waterproof_a_type);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_wall_rectangle_ordinary, nameof(Resources.nameof_casing_wall_rectangle_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_wall_rectangle_ordinary);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_wall_ellipse_ordinary, nameof(Resources.nameof_casing_wall_ellipse_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_wall_ellipse_ordinary);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_beam_circle_ordinary, nameof(Resources.nameof_casing_beam_circle_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_beam_circle_ordinary);
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_beam_circle_rigid_waterproof_a_type, nameof(Resources.nameof_casing_beam_circle_rigid_waterproof_a_type).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_beam_circle_rigid_waterproof_a_type);
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_beam_circle_flex_waterproof_a_type, nameof(Resources.nameof_casing_beam_circle_flex_waterproof_a_type).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_beam_circle_flex_waterproof_a_type);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_beam_rectangle_ordinary, nameof(Resources.nameof_casing_beam_rectangle_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_beam_rectangle_ordinary);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_beam_ellipse_ordinary, nameof(Resources.nameof_casing_beam_ellipse_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_beam_ellipse_ordinary);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_plates_circle_ordinary, nameof(Resources.nameof_casing_plates_circle_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_plates_circle_ordinary);
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_plates_circle_rigid_waterproof_a_type, nameof(Resources.nameof_casing_plates_circle_rigid_waterproof_a_type).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_plates_circle_rigid_waterproof_a_type);
            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_plates_circle_flex_waterproof_a_type, nameof(Resources.nameof_casing_plates_circle_flex_waterproof_a_type).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_plates_circle_flex_waterproof_a_type);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_plates_rectangle_ordinary, nameof(Resources.nameof_casing_plates_rectangle_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_plates_rectangle_ordinary);

            CasingSymbolResourcesTable.Rows.Add(Resources.nameof_casing_plates_ellipse_ordinary, nameof(Resources.nameof_casing_plates_ellipse_ordinary).TrimStart(@"nameof_".ToCharArray()), Resources.thumbnail_casing_plates_ellipse_ordinary);
        }

        public CasingSymbolModel(string casingFamilyName)
        {
            CasingFamilyName = casingFamilyName;
        }

        public string CasingFamilyName { get; }

        public FamilySymbol CasingSymbol
        {
            get
            {
                // Empty names and the None choice have no symbol, so the document is never touched
                // for them.
                if (string.IsNullOrWhiteSpace(CasingFamilyName) || CasingFamilyName == Resources.nameof_casing_none)
                {
                    return null;
                }

                // A null result is not cached, so a failed search and load is tried again on the
                // next read; a found or loaded symbol is kept.
                return _casingSymbol ?? (_casingSymbol = FindCasingSymbolInDocument() ?? LoadCasingSymbolFromResources());
            }
        }

        public string DisplayName
        {
            // Cuts the name at the first -GJW, so X-GJW01 becomes X; a name without it is used
            // whole, and a null name gives null.
            get { return _displayName ?? (_displayName = CasingFamilyName?.Substring(0, CasingFamilyName.Contains("-GJW") ? CasingFamilyName.IndexOf("-GJW", StringComparison.Ordinal) : CasingFamilyName.Length)); }
        }

        public ImageSource Thumbnail
        {
            // The row lookup expects CasingFamilyName to be a table key; the bitmap is converted
            // once to a 48 by 48 image and cached.
            get { return _thumbnail ?? (_thumbnail = (CasingSymbolResourcesTable.Rows.Find(CasingFamilyName)[ColThumbNail] as Bitmap).AsImageSource(48, 48)); }
        }

        protected IRuntime Runtime
        {
            // Resolved from the container on first use unless a value was assigned first.
            get { return _runtime ?? (_runtime = Container.GetService<IRuntime>()); }
            set { _runtime = value; }
        }

        private string AvailableVersionOfCasingResourceName
        {
            get
            {
                var casingSymbolResourceName = CasingSymbolResourcesTable.Rows.Find(CasingFamilyName)[ColCasingResourceNameWithoutVersion] as string;
                Runtime.GetAppVersion();
                // Appends a fixed _revit2014 suffix to the table's resource name, for example
                // casing_wall_circle_ordinary_revit2014, which is the key read from the resource
                // manager.
                return $@"{casingSymbolResourceName}_revit2014";
            }
        }

        public override string ToString() => DisplayName;

        private FamilySymbol FindCasingSymbolInDocument()
        {
            // Reuses a family of the same name already in the document and takes its first symbol;
            // this also finds families that LoadCasingSymbolFromResources loaded and renamed.
            var casingFamily = ActiveDocument.FindFamily(CasingFamilyName);
            if (casingFamily == null)
            {
                return null;
            }

            return casingFamily.GetFamilySymbols().FirstOrDefault();
        }

        private FamilySymbol LoadCasingSymbolFromResources()
        {
            var assigningCasingFamilyBlob = Resources.ResourceManager.GetObject(AvailableVersionOfCasingResourceName) as byte[];
            // No embedded resource under that name means no symbol.
            if (assigningCasingFamilyBlob == null)
            {
                return null;
            }

            var buffer = new MemoryStream(assigningCasingFamilyBlob);
            // The file name comes from buffer.Md5(), so identical bytes map to the same file in
            // the casings folder under the runtime path and are written only once.
            var filePath = Path.Combine(Runtime.GetRuntimePath(), @"casings", buffer.Md5() + @".rfa");
            var fileInfo = new FileInfo(filePath);
            // Writes only when the folder is ensured and the file is not already there.
            if (fileInfo.Directory.EnsureExist() && !fileInfo.Exists)
            {
                using (var destinationStream = File.Create(filePath))
                {
                    if (buffer.CanSeek)
                    {
                        // Rewinds so the copy starts at the first byte, whatever position
                        // buffer.Md5() left behind.
                        buffer.Seek(0, SeekOrigin.Begin);
                    }

                    buffer.CopyTo(destinationStream, 1024);
                }
            }

            // Loading here and the renames below change the document, so the caller needs an open
            // transaction.
            var symbol = ActiveDocument.ImportFirstFamilySymbol(filePath, new FamilyLoadOptions(), false)?.EnsureAvailability(false);
            if (symbol != null)
            {
                // Renaming the family to CasingFamilyName lets FindCasingSymbolInDocument find it
                // next time; the symbol gets a fixed type name.
                symbol.Family.Name = CasingFamilyName;
                symbol.Name = @"常规";
            }

            // Regenerates even when loading gave no symbol.
            ActiveDocument.Regenerate();

            return symbol;
        }
    }
}
