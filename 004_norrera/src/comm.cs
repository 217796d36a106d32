/*
 * Holds a serializable pair of integer left and top coordinates, nested in an otherwise empty
 * class, with a protected helper that formats the pair as brace-wrapped text.
 */
using System;

namespace norrera
{
    public class comm
    {
        public comm()
        {
        }
        [Serializable]
        public class PagePostion
        {
            private int _left;
            private int _top;

            public int Left
            {
                get { return _left; }
                set { _left = value; }
            }
            public int Top
            {
                get { return _top; }
                set { _top = value; }
            }
            protected string GetStrPostion()
            {
                // The doubled braces are literal braces, so Left 10 and Top 20 give
                // {left:10,top:20}.
                return string.Format("{{left:{0},top:{1}}}", this.Left, this.Top);
            }
        }
    }
}
