namespace IXVOTEC.TELVOZO.KJACommon
{
    /// <summary>
    /// KJA工具类型
    /// </summary>
    public enum KJAToolEnum
    {
        enumTOOL_Search
    }
}
