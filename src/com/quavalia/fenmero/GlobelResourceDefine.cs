using System.Collections.Generic;



namespace com.quavalia.fenmero
{
    public class GlobelResourceDefine
    {
        public static Dictionary<int, string> numberDict;

        /// <summary>
        /// This maps 1 to 10 to Chinese numerals. The indexer throws KeyNotFoundException for any
        /// other key, including 0.
        /// </summary>
        static GlobelResourceDefine()
        {
            Dictionary<int, string> cuMap = new Dictionary<int, string>();
            cuMap.Add(1, "一");
            cuMap.Add(2, "二");
            cuMap.Add(3, "三");
            cuMap.Add(4, "四");
            cuMap.Add(5, "五");
            cuMap.Add(6, "六");
            cuMap.Add(7, "七");
            cuMap.Add(8, "八");
            cuMap.Add(9, "九");
            cuMap.Add(10, "十");
            numberDict = cuMap;
        }
    }
}
