/*
 * Each call returns a new T made by its parameterless constructor.
 */
namespace MelraDex.Core.Services
{
    public static class ServiceFactory
    {
        public static T CreateService<T>() where T : new()
        {
            return new T();
        }
    }
}
