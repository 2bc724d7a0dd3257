namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// KJA工具接口
    /// </summary>
    public interface IKJATool
    {
        /// <summary>
        /// 工具英文名称
        /// </summary>
        string ProToolName
        {
            get;
            set;
        }
        /// <summary>
        /// 工具中文名称
        /// </summary>
        string ProToolNameCn
        {
            get;
            set;
        }
        /// <summary>
        /// 工具编号
        /// </summary>
        int ProToolNum
        {
            get;
            set;
        }
        /// <summary>
        /// 工具去激活
        /// </summary>
        void FunDeactiveTool();
    }
    /// <summary>
    /// 打印工具
    /// </summary>
    public interface IKJAPrintImageTool : IKJATool
    {
    }
    /// <summary>
    /// 打印预览工具
    /// </summary>
    public interface IKJAPrintViewImageTool : IKJATool
    {
    }
    /// <summary>
    /// 导出图像工具
    /// </summary>
    public interface IKJAExportImageTool : IKJATool
    {
    }
}
