// Stands in for the EZ GUI framework: a panel transition, handed to transition delegates.
public class EZTransition
{
}
