/*
 * Holds a numeric code with a name and description, and maps the code onto a Category through a
 * fixed table of ranges. The category is never stored: GetCategory recomputes it from the current
 * code on each call, so a SetCode call changes the category at once. Only the name setter rejects
 * null.
 */
using System;

namespace CaldaRen
{
    internal sealed class ArtContext
    {
        /// <summary>
        /// Defaults to 0, which the table maps to Category02 until SetCode runs.
        /// </summary>
        private int code;
        private string name;
        private string description;

        /// <summary>
        /// Tests run in ascending order, so each branch covers codes from the previous bound up to
        /// its own bound, and gaps between ranges fall to None. For example, 150 fails the 148 test
        /// and stops at the 170 test, giving None, while 145 gives Category07.
        /// </summary>
        public static Category CategoryFromCode(int code)
        {
            // Negative codes fall outside every range.
            if (code < 0)
            {
                return Category.None;
            }

            if (code < 10)
            {
                return Category.Category02;
            }

            if (code < 60)
            {
                return Category.Category08;
            }

            if (code < 80)
            {
                return Category.Category11;
            }

            if (code < 90)
            {
                return Category.None;
            }

            if (code < 100)
            {
                return Category.Category12;
            }

            // These are exact matches, so 101, 103 and 104 skip them and reach the 140 test, which
            // returns None.
            if (code == 100 || code == 102)
            {
                return Category.Category01;
            }

            if (code == 105)
            {
                return Category.Category04;
            }

            if (code < 140)
            {
                return Category.None;
            }

            if (code < 148)
            {
                return Category.Category07;
            }

            if (code < 170)
            {
                return Category.None;
            }

            if (code < 176)
            {
                return Category.Category11;
            }

            if (code < 280)
            {
                return Category.None;
            }

            if (code < 290)
            {
                return Category.Category10;
            }

            if (code < 300)
            {
                return Category.None;
            }

            if (code < 310)
            {
                return Category.Category02;
            }

            if (code < 320)
            {
                return Category.Category03;
            }

            if (code < 330)
            {
                return Category.Category04;
            }

            if (code < 370)
            {
                return Category.Category05;
            }

            if (code < 390)
            {
                return Category.Category10;
            }

            if (code < 400)
            {
                return Category.Category04;
            }

            if (code < 410)
            {
                return Category.Category11;
            }

            if (code < 420)
            {
                return Category.Category02;
            }

            if (code < 999)
            {
                return Category.None;
            }

            // Only 999 itself maps to Category06, because 420 through 998 already returned None
            // above.
            if (code == 999)
            {
                return Category.Category06;
            }

            if (code < 1010)
            {
                return Category.Category02;
            }

            if (code < 1059)
            {
                return Category.Category09;
            }

            if (code < 1071)
            {
                return Category.Category11;
            }

            if (code == 1071)
            {
                return Category.Category12;
            }

            // Reached for 1072 and above.
            return Category.None;
        }

        public int GetCode()
        {
            var context = this;
            return context.code;
        }

        public void SetCode(int value)
        {
             code = value;
        }

        public string GetName()
        {
            var context = this;
            return context.name;
        }

        public void SetName(string value)
        {
          // The field itself still starts null, so GetName can return null before the first call.
          if (value == null)
          {
            throw new ArgumentNullException(
              "value");
          }
          name = value;
        }

        public Category GetCategory()
        {
            var context = this;
            return CategoryFromCode(context.code);
        }

        public string GetDescription()
        {
            var context = this;
            return context.description;
        }

        public void SetDescription(string value)
        {
            // Unlike SetName, null is stored as given.
            description = value;
        }
    }
}
