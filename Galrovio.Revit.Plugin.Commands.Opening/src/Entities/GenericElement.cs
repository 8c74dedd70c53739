/*
 * Wraps a Revit element together with the link instance it was reached through, so host-model and
 * linked-model elements can be handled and compared alike. Identity is a GenericElementId that
 * pairs the element id with the link instance id, or with InvalidElementId for host elements.
 * Equality, the operators and hashing all rest on that pair, so two wrappers of one element seen
 * through one link compare equal. The link's total transform and its inverse are computed on first
 * use and then cached, with identity used for host elements.
 */
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// 图元。
    /// </summary>
    public class GenericElement
    {
        #region 属性字段

        /// <summary>
        /// 图元 Id。
        /// </summary>
        private GenericElementId _elementId;

        /// <summary>
        /// 总的坐标变换。
        /// </summary>
        private Transform _totalTransform;

        /// <summary>
        /// 总的坐标变换的逆变换。
        /// </summary>
        private Transform _toTransformInverse;

        #endregion

        #region 构造方法

        /// <summary>
        /// 初始化图元实例。
        /// </summary>
        /// <param name="element">图元。</param>
        /// <param name="revitLinkInstance">所在的 Revit 链接文档。为空则表示非链接模型图元。</param>
        public GenericElement(Element element, RevitLinkInstance revitLinkInstance = null)
        {
            Element = element;
            // A null link instance marks a host-model element. IsLinked, ElementId and
            // TotalTransform all branch on this value.
            RevitLinkInstance = revitLinkInstance;
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 图元。
        /// </summary>
        public Element Element { get; }

        /// <summary>
        /// 图元 Id。
        /// </summary>
        public GenericElementId ElementId => _elementId ?? (_elementId = new GenericElementId(Element.Id,
            RevitLinkInstance?.Id ?? Autodesk.Revit.DB.ElementId.InvalidElementId));

        /// <summary>
        /// 是否链接模型。
        /// </summary>
        public bool IsLinked => RevitLinkInstance != null;

        /// <summary>
        /// 所在的 Revit 链接文档。为空则表示非链接模型图元。
        /// </summary>
        public RevitLinkInstance RevitLinkInstance { get; }

        /// <summary>
        /// 总的坐标变换。
        /// </summary>
        public Transform TotalTransform =>
            _totalTransform ?? (_totalTransform = IsLinked ? RevitLinkInstance.GetTotalTransform() : Transform.Identity);

        /// <summary>
        /// 总的坐标变换的逆变换。
        /// </summary>
        public Transform TotalTransformInverse => _toTransformInverse ?? (_toTransformInverse = TotalTransform.Inverse);

        /// <summary>
        /// 判断当前图元是否和对象相等。
        /// </summary>
        public override bool Equals(object obj)
        {
            // The checks run in order: null, then same reference, then exact runtime type, and
            // only then ids. Because of the type check, a GenericDuct and a plain GenericElement
            // over the same element are not equal.
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((GenericElement)obj);
        }

        /// <summary>
        /// 返回哈希码。
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the same id pair used for equality, so wrappers that compare
            // equal also hash alike.
            return ElementId != null ? ElementId.GetHashCode() : 0;
        }

        #region 基础方法

        /// <summary>
        /// 判断当前图元是否和另一个图元相等。
        /// </summary>
        protected bool Equals(GenericElement other)
        {
            // The result depends on how GenericElementId defines equality over its element id and
            // link id.
            return Equals(ElementId, other.ElementId);
        }

        /// <summary>
        /// 两个图元相等。
        /// </summary>
        public static bool operator ==(GenericElement left, GenericElement right)
        {
            // Static object.Equals returns false when exactly one side is null, true when both are
            // null, and otherwise calls the override above. Comparing a wrapper with null
            // therefore gives a result instead of dereferencing null.
            return Equals(left, right);
        }

        /// <summary>
        /// 两个图元不相等。
        /// </summary>
        public static bool operator !=(GenericElement left, GenericElement right)
        {
            return !Equals(left, right);
        }

        #endregion

        #endregion
    }
}
