/*
 * Builds ribbon items for a command and attaches tooltips with video. Concrete commands supply the
 * ribbon item and its index. SetToolTip writes the video stream once to an swf file under the
 * runtime path, named by the stream's Md5() result. It then points the tooltip at that file. Any
 * failure leaves the item as it was.
 */
using Autodesk.Windows;
using Braletor.Galrovio.Core;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.UI.Interfaces;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Revit.UI.Extensions;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    public abstract class GalrovioCADCommand : RuntimeObject, ICADCommand
    {
    	/// <summary>
    	/// Subclasses build their ribbon item through the given factory under the parent identified
    	/// by parentId.
    	/// </summary>
    	public abstract RibbonItem CreateUI(IRibbonFactory factory, string parentId);
        
        public abstract int GetIndex();

        protected RibbonItem SetToolTip(RibbonItem item, string title, string content, Stream videoStream)
        {
            try
            {
                // The file name comes from the stream content, so equal videos share one cached
                // file.
                var file = Path.Combine(Runtime.GetRuntimePath(), @"swf", $"{videoStream.Md5()}.swf");
                var fileInfo = new FileInfo(file);
                // The stream is written only when no file exists yet and EnsureExist reports the
                // directory as usable; an existing file is reused untouched.
                if (!fileInfo.Exists && fileInfo.Directory.EnsureExist())
                {
                    using (var output = File.Create(file))
                    {
                        // Rewinds so the whole stream is copied, wherever its position was left.
                        if (videoStream.CanSeek)
                        {
                            videoStream.Seek(0, SeekOrigin.Begin);
                        }
                        videoStream.CopyTo(output, 1024);
                    }
                }
                return item.SetToolTip(title, content, new Uri(file));
            }
            catch (Exception ex)
            {
                // On any exception the error goes to Error, and the item comes back without the
                // tooltip.
                Error(ex);
                return item;
            }
        }
    }
}
