namespace Assets.Scripts.MapEditor.Tools
{
    /// <summary>
    /// A map editor tool that the ToolBar makes from a ToolBarButton.
    /// </summary>
    public interface ITool
    {
    }
}
