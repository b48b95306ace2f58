/*
 * Fades a dirt overlay material on this renderer according to a pet status value. Start finds the
 * material named MaterialName, appending one loaded by id if none exists; Update, at most once per
 * RefreshDuration, reads the status's normalized value and sets that material's color alpha.
 * SetDirtHide clears the color and stops the updates.
 */
using UnityEngine;
using DAL;

public class DirtSetter : MonoBehaviour
{

    public string StatusId = "S_clean";
    public string MaterialName = "dirtface";

    DALPetStatus status;

    public int MaterialIndex = 0;
    public float RefreshDuration = 1f;
    public float NextRefreshTime = 0f;
    public float StatusNormalizedValue = 1f;
    public float StatusStartNV = 0.5f;

    bool is_dirt = true;

	// Use this for initialization
	void Start ()
    {
        status = DALPetStatus.GetObjById(StatusId);
        MaterialIndex = GetComponent<Renderer>().materials.Length;
        for (int i = 0; i < GetComponent<Renderer>().materials.Length; i++)
        {
            // StartsWith rather than equality, since materials read through Renderer.materials
            // carry an " (Instance)" suffix.
            if (GetComponent<Renderer>().materials[i].name.StartsWith(MaterialName))
            {
                MaterialIndex = i;
                break;
            }
        }
        // No match leaves MaterialIndex equal to the count, so the array grows by exactly one slot
        // at that index.
        if (MaterialIndex >= GetComponent<Renderer>().materials.Length)
        {
            Material[] materials = new Material[MaterialIndex + 1];
            for (int i = 0; i < GetComponent<Renderer>().materials.Length; i++)
            {
                materials[i] = GetComponent<Renderer>().materials[i];
            }
            materials[MaterialIndex] = DAL.ResourceMgr.GetMaterialById(MaterialName);
            GetComponent<Renderer>().materials = materials;
        }

    }

	// Update is called once per frame
	void Update ()
    {
        if (!is_dirt)
        {
            return;
        }


        if (Time.time < NextRefreshTime)
        {
            return;
        }
        NextRefreshTime = Time.time + RefreshDuration;
        StatusNormalizedValue = status.GetNormalizedValue();
        SetDirt();
	}

    void SetDirt()
    {

        Material m = GetComponent<Renderer>().materials[MaterialIndex];
        // Above StatusStartNV the dirt is invisible; below it "face-001" fades in as the value
        // drops, e.g. 0.3 gives alpha 0.7, and every other object shows it fully.
        if (StatusNormalizedValue > StatusStartNV)
        {
            m.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
        }
        else
        {
            if (gameObject.name == "face-001")
            {

                m.SetColor("_Color", new Color(1f, 1f, 1f, 1f - StatusNormalizedValue)); ;
            }
            else {

                m.SetColor("_Color", new Color(1f, 1f, 1f, 1)); ;

            }
        }

    }
    public void SetDirtHide()
    {
        is_dirt = false;
        GetComponent<Renderer>().materials[MaterialIndex].color = Color.clear;
    }
}
