// Stands in for the EZ GUI framework: a panel of the scene, found by its GameObject's name.
public class EZUIPanel : UIPanelBase
{
}
