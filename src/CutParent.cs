/*
 * Breaks this object into fragments, then slices those fragments again at each rigidbody position
 * under the parent, one body part every second frame, and finally scatters them. Cut does the
 * first whole-object slice once and stores the mean velocity of the sibling rigidbodies. Update
 * then walks bodyParts from the last index downward, calling CutAllItemsInList and then Prepare
 * after each slice, and Prepare gives every fragment that mean velocity. When the index reaches
 * zero, Update sets cut and calls Explode, after which neither Cut nor Update does any more work.
 */
using UnityEngine;
using System.Collections.Generic;
public class CutParent : MonoBehaviour
{

    public GameObject debugPlanePrefab;

	bool cut;
	List<GameObject> fragmentList;
	Rigidbody[] bodyParts;
	float freezeTime;
	bool exploded;
	/// <summary>
	/// Mean velocity of bodyParts, computed once in Cut and reused by Prepare for every fragment
	/// after each slice.
	/// </summary>
	Vector3 forceFromBodyParts;
	/// <summary>
	/// Index into bodyParts of the next part to slice at; it counts down from Length - 1.
	/// </summary>
	int currentBodyPart;

	void Start()
	{ 
		// Searches from the parent, so it includes the parent's own Rigidbody and this object's,
		// if present; a missing parent throws here.
		bodyParts = gameObject.transform.parent.GetComponentsInChildren<Rigidbody>();

	}

	public void Cut(Transform origin)
	{
		if (!cut)
		{
            // once limits the work to the first call, because cut itself stays false until Update
            // has finished slicing.
            if (once)
			{
				once = false;

				fragmentList = new List<GameObject>();

				// Retries the whole-object slice until it returns a non-empty list; the loop has
				// no other exit.
				while(fragmentList == null || fragmentList.Count == 0)
				{
					fragmentList = Cutinator.Slice(gameObject, 0f, false);
				}


                forceFromBodyParts = Vector3.zero;

				for (int i = 0; i < bodyParts.Length; i++)
				{
					forceFromBodyParts += bodyParts[i].GetComponent<Rigidbody>().velocity;
                }

				// Example: parts moving at (2,0,0) and (0,0,4) sum to (2,0,4), and dividing by 2
				// gives (1,0,2).
				forceFromBodyParts /= bodyParts.Length;

				// Hides the intact mesh once fragments exist.
				gameObject.GetComponent<Renderer>().enabled = false;

				currentBodyPart = bodyParts.Length-1;
				
			}

		}

	}

	bool once = true;
	bool skip = true;

	void Update()
	{
		// Does nothing until Cut has built fragmentList, and nothing once cut is set.
		if (!cut && fragmentList != null)
		{
			int cutsThisFrame = 1;

			// skip alternates each frame, so only every second frame gets a cut; on frames where
			// skip is true, -1 keeps the loop body from running.
			if (skip)
			{
				cutsThisFrame = -1;
			}

			skip = !skip;


			while (currentBodyPart >= 0 && cutsThisFrame > 0)
			{
                int randomBodyPart = UnityEngine.Random.Range(0, bodyParts.Length);

                randomBodyPart = currentBodyPart;

				// Uses this body part's position and up vector as pos and norm, so every fragment
				// is split where that part sits.
				fragmentList = CutAllItemsInList(fragmentList, bodyParts[randomBodyPart].gameObject.transform.position, (bodyParts[randomBodyPart].gameObject.transform.up));

				cutsThisFrame--;

				// Runs after every slice, resetting all fragments, old and new, to gravity, the
				// Debris layer and the mean velocity times a random 1 to 1.5.
				Prepare(); 

				currentBodyPart--;
			}

            // Example: with three parts the index starts at 2; cuts at 2 and then at 1 bring it to
            // 0, and this branch fires. With one part, it fires on the first frame with no cut.
            if (currentBodyPart <= 0)
            {
                cut = true;
                freezeTime = Time.time;

                Explode();

                gameObject.GetComponent<Renderer>().enabled = false;
            }

		}
	}

	/// <summary>
	/// Shows every fragment and turns its gravity off.
	/// </summary>
	private void Freeze()
	{
		for (int i = 0; i < fragmentList.Count; i++)
		{
			fragmentList[i].SetActive(true);
			fragmentList[i].GetComponent<Rigidbody>().useGravity = false;
            fragmentList[i].GetComponent<Renderer>().useLightProbes = true;
        }
	}

	/// <summary>
	/// Gives every fragment an AnimHDRPhase component plus a random impulse force and torque of
	/// magnitude up to 3.
	/// </summary>
	private void Explode()
	{
		exploded = true;

		for (int i = 0; i < fragmentList.Count; i++)
		{
            AnimHDRPhase.AddAnimHDRPhaseComponent(fragmentList[i], 0f, 0f, null);

            fragmentList[i].GetComponent<Rigidbody>().AddForce(UnityEngine.Random.insideUnitSphere * 3, ForceMode.Impulse);
			fragmentList[i].GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.insideUnitSphere * 3, ForceMode.Impulse);

        }
	}

	private void Prepare()
	{
		exploded = true;

		for (int i = 0; i < fragmentList.Count; i++)
		{
            fragmentList[i].SetActive(true);
            fragmentList[i].GetComponent<Rigidbody>().useGravity = true;
			fragmentList[i].layer = LayerMask.NameToLayer("Debris");
			fragmentList[i].GetComponent<Rigidbody>().velocity = forceFromBodyParts * UnityEngine.Random.Range(1f, 1.5f);
			fragmentList[i].GetComponent<Rigidbody>().solverIterations = 3;
			fragmentList[i].GetComponent<Rigidbody>().angularDrag = 0;
            fragmentList[i].GetComponent<Rigidbody>().drag = 0;
            fragmentList[i].GetComponent<Renderer>().useLightProbes = true;

        }
	}



	/// <summary>
	/// If the item at i splits, it is removed and its pieces are appended at the end, so indices
	/// shift; the same list instance is returned.
	/// </summary>
	private List<GameObject> CutSpecyficItemInList(List<GameObject> list, int i, Vector3 pos, Vector3 norm)
	{
		int toCut = i;

		List<GameObject> tempList = Cutinator.Slice(list[toCut], pos, norm, 0.1f, true, false);
		if (tempList.Count > 0)
		{
			list.RemoveAt(toCut);

			for (int i1 = 0; i1 < tempList.Count; i1++)
			{
				list.Add(tempList[i1]);
			}
		}

		return list;
	}

	private List<GameObject> CutRandomItemInList(List<GameObject> list, Vector3 pos, Vector3 norm)
	{
		// An empty list throws when it is indexed, because Range(0, 0) returns 0.
		int toCut = UnityEngine.Random.Range(0, list.Count);

		List<GameObject> tempList = Cutinator.Slice(list[toCut], pos, norm, 0.1f, true, false);
		if (tempList.Count > 0)
		{
			list.RemoveAt(toCut);

			for (int i1 = 0; i1 < tempList.Count; i1++)
			{
				list.Add(tempList[i1]);
			}
		}

		return list;
	}

	private List<GameObject> CutAllItemsInList(List<GameObject> list, Vector3 pos, Vector3 norm)
	{
		// Fragments appended during the loop are also visited because Count is reread.
		for (int i = 0; i < list.Count; i++)
		{
			int toCut = i;

			List<GameObject> tempList = Cutinator.Slice(list[toCut], pos, norm, 0.1f, true, false);

			if (tempList.Count > 0)
			{
				// Removing shifts the next item into slot i, and the i-- makes the loop revisit
				// that slot.
				list.RemoveAt(toCut);
				i--;

				for (int i1 = 0; i1 < tempList.Count; i1++)
				{
					// Each new piece gets its own random impulse force and torque of magnitude up
					// to 3.
					tempList[i1].GetComponent<Rigidbody>().AddForce(UnityEngine.Random.insideUnitSphere * 3, ForceMode.Impulse);
					tempList[i1].GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.insideUnitSphere * 3, ForceMode.Impulse);

					list.Add(tempList[i1]);
				}
			}
		}

		return list;
    }
}
