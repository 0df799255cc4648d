/*
 * Callbacks run before and after an entity change; a true pre-condition result cancels it.
 */
namespace Tizen.TV.Service.CoBA.BPI
{
    public interface IEntityListenter
    {
        bool OnEntityPreCondition(EntityEventType eventType, object obj);

        void OnEntityPostCondition(EntityEventType eventType, object obj);
    }
}
