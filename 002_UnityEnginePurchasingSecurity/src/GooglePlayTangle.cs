using System;
using UnityEngine.Purchasing.Security;
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        /// <summary>
        /// Same layout as AppleTangle: data, order and key are read only together, so replace them
        /// as one set.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("oBKRsqCdlpm6FtgWZ52RkZGVkJMK/ETC82QhOk1NEUviOqQZ+TcRwOMKyTdNSYuglrlD5t055zd3LpsWa/Nh/3JUIQCHj0Ps2JDCNhgMtADE3TI1lzdwpf5VCU1/zRxNrKIzubv5sU1qDbC3vh3lWfbJLzS8WalVZR65kXd7999vetGqZ2uIuYFoxYKH7ccIAXAKTACZLgyuusDcVHtHwBKRn5CgEpGakhKRkZAnhBwIo8U7pKVqH01NI8DwG6+NUQkQBw3YQBQ7Dqr/A5/99ZHNayh/mj7HgJRgCAanYhW0a3MGiCU1+Lpi/E0hjlyMwWBBZbSpiecCXbbkGWZeG7XgPI3aAUbOiXEfoCQcC5OA7hWWCH1ryL4vji8iH6VQq5KTkZCR");
        private static int[] order = new int[] { 0,13,3,5,8,10,7,11,13,9,10,13,12,13,14 };
        private static int key = 144;
        public static readonly bool IsPopulated = true;
        public static byte[] Data() {
        	// Readonly true here, so null is never returned.
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
