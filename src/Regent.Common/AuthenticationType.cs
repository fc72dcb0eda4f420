namespace Regent.Common
{
    /// <summary>
    /// 权限检查的对象类型
    /// </summary>
    public enum AuthenticationType
    {
        Warehouse
    }
}
