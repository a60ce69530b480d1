namespace PrisaDex.Helper
{
    /// <summary>
    /// 序列号生成
    /// </summary>
    public class SequenceHelpers
    {
        public static int FID() { throw new System.NotImplementedException(); }
        public static int FEID() { throw new System.NotImplementedException(); }
        public static int FLogID() { throw new System.NotImplementedException(); }
    }
}
