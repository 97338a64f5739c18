// Stands in for the EZ GUI framework: the base of its controls; a control's name is its GameObject's.
public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
}
