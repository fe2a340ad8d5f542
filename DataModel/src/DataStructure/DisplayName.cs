namespace PRIRALIA.DataModel.DataStructure
{
    /// <summary>
    /// SP刀具名称注释的显示状态, 取值同注释的可见性(1 显示, 3 隐藏)
    /// </summary>
    public enum DisplayName
    {
        DisplayName_Race = 1,
        DisplayName_Nake = 3
    }
}
