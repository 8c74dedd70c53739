using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// 图元 Id：主模型图元，或链接模型中的图元。链接实例 Id 为 null 或 InvalidElementId 都表示主模型。
    /// </summary>
    public class GenericElementId
    {
        public GenericElementId(ElementId elementId, ElementId linkInstanceId)
        {
            ElementId = elementId;
            LinkInstanceId = linkInstanceId;
        }

        /// <summary>
        /// 图元在其所在文档中的 Id。
        /// </summary>
        public ElementId ElementId { get; }

        /// <summary>
        /// 链接实例 Id。
        /// </summary>
        public ElementId LinkInstanceId { get; }

        /// <summary>
        /// 是否链接模型图元。
        /// </summary>
        public bool IsLinked => LinkInstanceId != null && LinkInstanceId.IntegerValue != ElementId.InvalidElementId.IntegerValue;

        /// <summary>
        /// 获取图元，MEP 曲线按其类型包装。
        /// </summary>
        /// <param name="hostDocument">主模型文档。</param>
        public GenericElement GetElement(Document hostDocument)
        {
            var revitLinkInstance = IsLinked ? hostDocument.GetElement(LinkInstanceId) as RevitLinkInstance : null;
            var document = IsLinked ? revitLinkInstance?.GetLinkDocument() : hostDocument;
            var element = document?.GetElement(ElementId);
            switch (element)
            {
                case Pipe pipe:
                    return new GenericPipe(pipe, revitLinkInstance);
                case Duct duct:
                    return new GenericDuct(duct, revitLinkInstance);
                case CableTray cableTray:
                    return new GenericCableTray(cableTray, revitLinkInstance);
                case MEPCurve mepCurve:
                    return new GenericMEPCurve(mepCurve, revitLinkInstance);
                default:
                    return new GenericElement(element, revitLinkInstance);
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            if (!(obj is GenericElementId other))
                return false;
            // Both spellings of a host element (null or InvalidElementId) are equal.
            return ElementId?.IntegerValue == other.ElementId?.IntegerValue && IsLinked == other.IsLinked &&
                   (!IsLinked || LinkInstanceId.IntegerValue == other.LinkInstanceId.IntegerValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((ElementId?.IntegerValue ?? 0) * 397) ^ (IsLinked ? LinkInstanceId.IntegerValue : -1);
            }
        }

        public static bool operator ==(GenericElementId left, GenericElementId right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(GenericElementId left, GenericElementId right)
        {
            return !Equals(left, right);
        }
    }
}
