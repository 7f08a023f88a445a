/*
 * Maps the integers 1 to 10 to their Chinese numeral characters; the static constructor fills the
 * map once, before its first use.
 */
using System.Collections.Generic;



namespace com.quavalia.fenmero
{
    public class GlobelResourceDefine
    {
        /// <summary>
        /// Public and not readonly, so any caller can replace or change the map; the indexer throws
        /// KeyNotFoundException for keys outside 1 to 10, such as 0 or 11.
        /// </summary>
        public static Dictionary<int, string> numberDict;

        static GlobelResourceDefine()
        {
            Dictionary<int, string> numerals = new Dictionary<int, string>();
            numerals.Add(1, "一");
            numerals.Add(2, "二");
            numerals.Add(3, "三");
            numerals.Add(4, "四");
            numerals.Add(5, "五");
            numerals.Add(6, "六");
            numerals.Add(7, "七");
            numerals.Add(8, "八");
            numerals.Add(9, "九");
            numerals.Add(10, "十");
            numberDict = numerals;
        }
    }
}
