/*
 * Watches the intro animator every frame. It plays one random UI voice clip, "t1" to "t15" (the
 * upper bound of Random.Range is exclusive), the first time the idle state appears.
 */
using UnityEngine;

public class LMIntro : MonoBehaviour
{
	private tse_SceneMgr _scene;

	private Animator _animator;

	private bool _voicePlayed;

	private void Start()
	{
		_voicePlayed = false;
		_animator = GetComponent<Animator>();
		_scene = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetSceneMgr();
	}

	public void setTrigger(string _str)
	{
		_animator.SetTrigger(_str);
	}

	private void Update()
	{
		AnimatorStateInfo currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.IsName("Base Layer.Intro idle") && !_voicePlayed)
		{
			_voicePlayed = true;
			_scene._sound.PlayUI("t" + Random.Range(1, 16));
		}
		// On the end state it hides itself, which stops further Update calls, and moves to the
		// title page only if the scene is still "intro".
		if (currentAnimatorStateInfo.IsName("Base Layer.Intro end"))
		{
			base.gameObject.SetActive(false);
			if (_scene.getScene() == "intro")
			{
				_scene.setScenePage("title", 1);
			}
		}
	}
}
