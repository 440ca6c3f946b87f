using System;
using System.Text;

namespace DXFEditor
{
    /// <summary>
    /// Zpracovává jednu položku zvoleného zobrazení modelu - pomìr mezi délkou, napø 5 : 10 a nastavenou velikostí papíru
    /// </summary>
    public class ScaleItem
    {
        /// <summary>
        /// Délka modelu v cm
        /// </summary>
        private int valueLeft;

        /// <summary>
        /// Velikost papíru, na který se pøevádí
        /// </summary>
        private int valueRight;

        /// <summary>
        /// Získá všechny hodnoty
        /// </summary>
        /// <param name="aValueLeft">Délka modelu odpovídající délce papíru</param>
        /// <param name="aValueRight">Délka na papíru</param>
        public ScaleItem(int aValueLeft, int aValueRight)
        {
            // Values are stored as given, with no check for zero or sign, and cannot change after
            // construction.
            valueLeft = aValueLeft;
            valueRight = aValueRight;
        }

        /// <summary>
        /// Dìlka modelu v cm
        /// </summary>
        public int ValueLeft
        {
            get
            {
                return valueLeft;
            }
        }

        /// <summary>
        /// Velikost papíru, na který se pøevádí
        /// </summary>
        public int ValueRight
        {
            get
            {
                return valueRight;
            }
        }

        /// <summary>
        /// Textová reprezentace této položky
        /// </summary>
        /// <returns>Text popisující pomìr</returns>
        public override string ToString()
        {
            // A zero or negative left value marks a custom scale and shows the localized text
            // instead of a ratio, for example 5 and 10 give "5:10".
            if (valueLeft > 0)
            {
                return String.Format("{0}:{1}", valueLeft, valueRight);
            }
            else
            { 
                return Settings.GetString("CustomScale");
            }
        }
    }
}
