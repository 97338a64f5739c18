/*
 * A brag command that receives a captured photo; postPhoto does nothing unless overridden.
 */
using UnityEngine;

public class BragPhotoPostCommand : BragCommand
{
    public BragPhotoPostCommand(BragSystem bragSystem) : base(bragSystem)
    {
    }
	
	virtual public void postPhoto(BragPhotoObject photo)
	{
	}
}
