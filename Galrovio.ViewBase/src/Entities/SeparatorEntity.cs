/*
 * Marks an operation entry as a separator; it adds no members to OperationEntity.
 */
namespace Braletor.Galrovio.UI.Entities
{
    public class SeparatorEntity : OperationEntity
    {
        public SeparatorEntity()
        {
        }
    }
}
