/*
 * Resolves a LinkElementId to the element it refers to, whether that element lives in a linked
 * document or in the host. GetElement first asks GetLinkDocument for the linked document through
 * the link instance id. If there is no linked document or no valid linked id, it falls back to
 * looking up the host element id in the host document. Null arguments give null.
 */
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    /// <summary>
    /// Autodesk.Revit.DB.LinkElementId 的扩展方法。
    /// </summary>
    internal static class LinkElementIdExtensions
    {
        /// <summary>
        /// 获取元素。
        /// </summary>
        /// <param name="linkElementId">链接关联 Id。</param>
        /// <param name="hostDocument">当前文档。</param>
        public static Element GetElement(this LinkElementId linkElementId, Document hostDocument)
        {
            if (linkElementId == null || hostDocument == null)
                return null;

            var linkDocument = linkElementId.GetLinkDocument(hostDocument);
            // The linked document is used only when it exists and the linked id is valid. Any
            // other case falls through to the host lookup below.
            if (linkDocument != null && linkElementId.LinkedElementId != null &&
                linkElementId.LinkedElementId != ElementId.InvalidElementId)
                return linkDocument.GetElement(linkElementId.LinkedElementId);

            // A null host id gives null; otherwise the host document resolves the id.
            return linkElementId.HostElementId == null
                ? null
                : hostDocument.GetElement(linkElementId.HostElementId);
        }

        /// <summary>
        /// 获取链接文档。
        /// </summary>
        /// <param name="linkElementId">链接关联 Id。</param>
        /// <param name="hostDocument">当前文档。</param>
        public static Document GetLinkDocument(this LinkElementId linkElementId, Document hostDocument)
        {
            if (linkElementId == null || hostDocument == null)
                return null;

            // A missing or invalid link instance id marks a reference into the host, so no linked
            // document is returned.
            if (linkElementId.LinkInstanceId == null || linkElementId.LinkInstanceId == ElementId.InvalidElementId)
                return null;

            // The link instance is looked up in the host document and its linked document is
            // returned. A null result sends GetElement to the host lookup.
            return ((RevitLinkInstance)hostDocument.GetElement(linkElementId.LinkInstanceId)).GetLinkDocument();
        }
    }
}
