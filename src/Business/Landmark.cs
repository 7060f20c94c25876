using System;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Page and line position; the default constructor starts at 0, 0.
    /// </summary>
    public class Landmark
    {
        public int Page;
        public int Line;

        public Landmark()
        {
            this.Page = 0;
            this.Line = 0;
        }

        public Landmark(Int32 page, Int32 line)
        {
            this.Page = page;
            this.Line = line;
        }
    }
}
