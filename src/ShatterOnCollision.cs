/*
 * When this object first touches an Environment-layer collider, it removes its own component and
 * breaks the object apart. It does one whole-object slice, then ten passes that slice every
 * fragment with a random normal through the object's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShatterOnCollision : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            // Destroy takes effect after this call, so the rest of the method still runs, and
            // later collisions find no component.
            Destroy(this);

            // Slices once; stops here if the first slice yields no fragments.
            List<GameObject> fragmentList = Cutinator.Slice(gameObject, 0f, false);
            if (fragmentList == null || fragmentList.Count == 0)
            {
                return;
            }

            // Ten passes; fragments produced within a pass are sliced again in that same pass.
            for (int i = 0; i < 10; i++)
            {
                fragmentList = CutAllItemsInList(fragmentList, gameObject.transform.position, Random.insideUnitSphere);
            }


        }
    }

    private List<GameObject> CutAllItemsInList(List<GameObject> list, Vector3 pos, Vector3 norm)
    {
        // Count is reread, so new pieces are sliced in the same pass.
        for (int i = 0; i < list.Count; i++)
        {
            int toCut = i;

            List<GameObject> tempList = Cutinator.Slice(list[toCut], pos, norm, 0.1f, true, false);

            if (tempList.Count > 0)
            {
                // i-- revisits the slot that the next item shifted into.
                list.RemoveAt(toCut);
                i--;

                for (int i1 = 0; i1 < tempList.Count; i1++)
                {

                    list.Add(tempList[i1]);
                }
            }
        }

        return list;
    }
}
