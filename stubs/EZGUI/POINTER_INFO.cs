// Stands in for the EZ GUI framework: the pointer passed to input delegates, and their delegate type.
public struct POINTER_INFO
{
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
