/*
 * Returns a new random GUID as text, different on each call.
 */
namespace Get
{
    public static class Verschlüsselung
    {
        public static string GUID()
        {
            return System.Guid.NewGuid().ToString();
        }
    }
}
