// Stands in for the EZ GUI framework: the interface of its controls and the value-changed delegate.
public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);
