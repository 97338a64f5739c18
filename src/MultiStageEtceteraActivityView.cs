/// <summary>
/// The device's progress dialog shown in stages: the label moves to the next stage every
/// stageDuration seconds and stays on the last.
/// </summary>
public class MultiStageEtceteraActivityView
{
	string[] _stageLabels;
	float _stageDuration;
	float _stageTime;
	int _stage;
	
	public MultiStageEtceteraActivityView(string[] stageLabels, float stageDuration)
	{
		_stageLabels = stageLabels;
		_stageDuration = stageDuration;
		ActivityView.showActivityViewWithLabel(_stageLabels[0]);
	}
	
	public void update(float deltaTime)
	{
		_stageTime += deltaTime;
		if(_stageTime < _stageDuration || _stage == _stageLabels.Length - 1)
		{
			return;
		}
		
		_stageTime = 0f;
		_stage++;
		ActivityView.showActivityViewWithLabel(_stageLabels[_stage]);
	}
}
