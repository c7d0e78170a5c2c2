using System;
using UnityEngine.Purchasing.Security;
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// The string is decoded once, during static initialization when the class is first used. A
        /// malformed literal would surface there as a TypeInitializationException.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("Y3g5ftRtNKlT3JGAtf1xpw00BTrLwCRS+hnVBYpIaW2VmlETkEo3j3Ae+KkZEyFWAG5BWF0LQ31aRm5IdNgW2KlTX19bW15uPG9VbldYXQvrZPOqUVBezFXvf0hwKotiU4U8SCw/PSo3PTt+LSo/KjszOzAqLXBuPDI7fi0qPzA6Pyw6fio7LDMtfj9ZsiNn3dUNfo1mmu/hxBFUNaF1otxfXlhXdNgW2Kk9Oltfbt+sbnRY724GsgRabNI27dFDgDstoTkAO+LRLd8+mEUFV3HM7KYaFq4+ZsBLqyd+Py0tKzM7LX4/PT07Lio/MD07OdFW6n6plfJyfjEu6GFfbtLpHZH2giB8a5R7i4dRiDWK/Hp9T6n/8lhdC0NQWkhaSnWONxnKKFegqjXTJG7cXyhuUFhdC0NRX1+hWlpdXF9xbt+dWFZ1WF9bW1lcXG7f6ETf7YdoIZ/ZC4f5x+dsHKWGiy/AIP8MGyBBEjUOyB/Xmio8VU7dH9lt1N/pRePNHHpMdJlRQ+gTwgA9lhXeSd5KdY43GcooV6CqNdNwHvipGRMhW15d3F9RXm7cX1Rc3F9fXrrP91cXhijBbUo7/ynKl3NcXV9eX/3cXy4yO34MMTEqfh0fbkBJU25obmpsSG5KWF0LWl1NUx8uLjI7fgwxMSrVR9eApxUyq1n1fG5ctkZgpg5XjeCqLcWwjDpRlScRaob8YKcmoTWWfj8wOn49OywqNzg3PT8qNzEwfi5+MTh+KjY7fio2OzB+Py4uMjc9P1Z1WF9bW1lcX0hANioqLi1kcXEpMjt+FzA9cG94bnpYXQtaVU1DHy4hH/bGp4+UOMJ6NU+O/eW6RXSdQW7cWuVu3F39/l1cX1xcX1xuU1hXKSlwPy4uMjtwPTEzcT8uLjI7PT8MOzI3PzA9O34xMH4qNjctfj07LDc4Nz0/KjcxMH4fKyo2MSw3KidvQc+FQBkOtVuzACfac7Vo/AkSC7IH+VtXIkkeCE9AKo3p1X1lGf2LMXJ+PTssKjc4Nz0/Kjt+LjEyNz0nnj1tKalkWXIItYRRf1CE5C1HEesuMjt+HTssKjc4Nz0/KjcxMH4fK1pYTVwLDW9Nbk9YXQtaVE1UHy4uery1j+kugVEbv3mUrzMms7nrSUk6a31LFUsHQ+3KqajCwJEO5J8GDn4dH27cX3xuU1hXdNgW2KlTX19fQdvd20XHYxlprPfFHtByiu/OTIYqNjEsNyonb0huSlhdC1pdTVMfLm1oBG48b1VuV1hdC1pYTVwLDW9Nbk9YXQtaVE1UHy4uMjt+FzA9cG9oxxJzJumz0sWCrSnFrCiMKW4Rn3huelhdC1pVTUMfLi4yO34dOywqU1hXdNgW2KlTX19bW15d3F9fXgJYblFYXQtDTV9foVpbbl1fX6FuQ1YAbtxfT1hdC0N+WtxfVm7cX1pua2xvam5taARJU21rbmxuZ2xvam71/S/MGQ0Ln/FxH+2mpb0uk7j9EjA6fj0xMDo3KjcxMC1+MTh+Ky07l0csqwNQiyEBxax7XeQL0RMDU69Rw2OtdRd2RJagkOvnUIcAQoiVYyo3ODc9Pyo7fjwnfj8wJ34uPywqDvTUi4S6oo5XWWnuKyt/");
        private static int[] order = new int[] { 56,18,31,18,23,46,42,51,34,26,55,40,21,54,30,28,37,58,25,59,32,30,27,42,30,37,50,45,41,35,37,58,56,36,38,40,41,52,44,57,42,58,53,56,54,49,46,54,50,50,55,54,53,58,54,58,56,59,58,59,60 };
        private static int key = 94;
        /// <summary>
        /// Readonly and set to true, so the null branch in Data is never taken with this
        /// initializer.
        /// </summary>
        public static readonly bool IsPopulated = true;
        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
