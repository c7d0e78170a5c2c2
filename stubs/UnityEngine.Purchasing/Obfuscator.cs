// Stand-in for Unity IAP's receipt-data Obfuscator (UnityEngine.Purchasing.Security): by the owner's rule on
// hidden resources it decodes nothing and returns the bytes it was given.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return data;
        }
    }
}
