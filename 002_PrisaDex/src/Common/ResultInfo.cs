/*
 * Small generic holders that carry one, three or four values back to the page as the properties
 * Item1 to Item4; r and v have the same shape. BusinessHandler's list action, for example, returns
 * a u holding the file list, the customer table and the client path.
 */
namespace PrisaDex.Common
{
    /// <summary>
    /// 返回给页面的单值结果
    /// </summary>
    public class r<T>
    {
        public r(T item1)
        {
            Item1 = item1;
        }

        public T Item1 { get; set; }
    }

    /// <summary>
    /// 返回给页面的四值结果
    /// </summary>
    public class t<T1, T2, T3, T4>
    {
        public t(T1 item1, T2 item2, T3 item3, T4 item4)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
        }

        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
        public T4 Item4 { get; set; }
    }

    /// <summary>
    /// 返回给页面的三值结果
    /// </summary>
    public class u<T1, T2, T3>
    {
        public u(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
    }

    /// <summary>
    /// 返回给页面的值
    /// </summary>
    public class v<T>
    {
        public v(T item1)
        {
            Item1 = item1;
        }

        public T Item1 { get; set; }
    }
}
