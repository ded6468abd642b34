/*
 * Fills a yard with randomly chosen container models at Start. For blocks 5 to 9, rows 1 to 22 and
 * tiers 1 to 7, it stacks a few containers and asks the Globals component for each one's position
 * and orientation. Every instance is parented under one new StaticContainers object, and a
 * CombineChildren component is added to that object only after all instances exist.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CreateStaticContainers : MonoBehaviour
{
    public Transform[] contTemplate;

    public CreateStaticContainers()
    {
    }

    public void Update()
    {
    }

    public void Start()
    {
        CreateContainers();
    }

    public void CreateContainers()
    {
        GameObject containers = new GameObject {name = "StaticContainers"};
        Quaternion orient = Quaternion.Euler(0, 90, 0);
        for (int block = 5; block < 10; block++)
        {
            for (int row = 1; row < 23; row++)
            {
                for (int tier = 1; tier < 8; tier++)
                {
                    float rand = UnityEngine.Random.value*2 + 2;
                    // rand lies in [2, 4), so k = 0 and 1 always run; a third container appears
                    // when rand exceeds 2 and a fourth when it exceeds 3.
                    for (int k = 0; k < rand; k++)
                    {
                        object contpos = UnityRuntimeServices.Invoke(GetComponent("Globals"), "CalcContainerPosition", new object[] { block, row, tier, k + 1 }, typeof(MonoBehaviour));
                        orient = (Quaternion) UnityRuntimeServices.Invoke(GetComponent("Globals"), "CalcContainerOrientation", new object[] { block, row, tier }, typeof(MonoBehaviour));
                        float r = UnityEngine.Random.value;
                        // Truncating r times 4.99 gives an index from 0 to 4.
                        float w = (r*4.99f);
                        Transform cont = null;
                        Transform[] templates = contTemplate;
                        cont = (Transform) Instantiate(templates[RuntimeServices.NormalizeArrayIndex(templates, (int) w)], (Vector3) contpos, orient);
                        cont.parent = containers.transform;
                    }
                }
            }
        }
        containers.AddComponent("CombineChildren");
    }
}
