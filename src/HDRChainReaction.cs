/*
 * Spreads a ready state from part to part. A part becomes ready when its own timer runs out or
 * when it first hits the Environment layer, which also plays a sound. After its delay, a ready
 * part marks the body on its CharacterJoint and its direct children as ready. Optionally, the part
 * starts an HDR fade after two seconds that destroys it when the fade ends.
 */
using UnityEngine;

internal class HDRChainReaction : MonoBehaviour {

	public bool IsReady
    {
		get { return isReady; }
		private set {

			// OnReady fires only on a change from false to true, so repeated true assignments do
			// not call it again.
			if (value && !isReady) {
				isReady = value;
				if (OnReady != null) {
					OnReady();
				}
			}
			isReady = value;
		}
	}

	public AnimHDRPhase.OnAnimStop OnHDRAnimStop { get; private set; }

	private float time;
	private float delayTime;
	private float selfdestructTime = 2.0f;
	private OnReadyDelegate OnReady;
	private bool isReady;
	private bool selfdestruct = false;
	private bool delay = true;
	private bool selfdestructionOnOff;

	public void Init(float time, float delayTime, OnReadyDelegate onReady = null, AnimHDRPhase.OnAnimStop onHDRAnimStop = null, bool selfdestruction = false)
    {
		this.time = time;
		this.delayTime = delayTime;
		OnReady = onReady;
		IsReady = false;
		OnHDRAnimStop = onHDRAnimStop;

		selfdestructionOnOff = selfdestruction;
	}

	public void Update () 
	{
		// Once the self-destruct animation has started, this early return stops all further
		// updates, including propagation.
		if(selfdestructionOnOff)
		{
			if (selfdestruct) 
			{
				return;
			}
			
		selfdestructTime -= Time.deltaTime;
		if (selfdestructTime <= 0) 
			{
				var anim = AnimHDRPhase.AddAnimHDRPhaseComponent (gameObject, 0f, 1f, 0.25f, null);
				anim.DestroyOnAnimEnd = true;
				selfdestruct = true;
			}
		}

		// Propagation happens only once, guarded by delay, and each notified part then runs its
		// own timers.
		if(IsReady && delay)
		{
			delayTime -= Time.deltaTime;
			if (delayTime <= 0) 
			{
				var joint = gameObject.GetComponent<CharacterJoint>();
				if(joint != null && joint.connectedBody != null) {
					HDRChainReaction chainReaction = joint.connectedBody.GetComponent<HDRChainReaction>();
					if (chainReaction != null) {
						chainReaction.IsReady = true;
					}
				}

				for (int i = 0; i < transform.childCount; i++) {
					HDRChainReaction chainReaction = transform.GetChild(i).GetComponent<HDRChainReaction>();
					if (chainReaction != null) {
						chainReaction.IsReady = true;
					}
				}
				delay = false;
			}
		}
		else if(!IsReady)
		{
			time -= Time.deltaTime;
			if (time <= 0) {
				IsReady = true;
			}
		}
		
	}

	public void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.layer == LayerMask.NameToLayer("Environment") && !IsReady)
        {
            IsReady = true;
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["SHATERABLE_COLLISION_SOUND"], null, 1.0f, AudioManager.Instance.mixerSfxEnvironment, AudioManager.AUDIO_PRIORITY.Medium);
        }	
	}

	public delegate void OnReadyDelegate();
}
