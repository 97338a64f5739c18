/// <summary>
/// Names three flows: new user, returning user and Facebook user.
/// </summary>
public enum FlowManagerFlows
{
	NewUser,
	ReturnUser,
	FacebookUser
}
