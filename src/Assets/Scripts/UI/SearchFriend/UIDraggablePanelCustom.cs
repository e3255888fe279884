//拖动面板(搜索好友列表用)
public class UIDraggablePanelCustom : UIDraggablePanel
{
}
