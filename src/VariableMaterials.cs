/*
 * Puts one material from Materials on every renderer in Renderers, chosen at Start from the scene
 * and campaign. The "GUI" scene always uses index 0; other scenes map the current campaign number
 * to an index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;

public class VariableMaterials : MonoBehaviour
{
    public Material[] Materials;
    public Renderer[] Renderers;

    private void Start()
    {
        if (SceneManager.GetActiveScene().name == "GUI")
        {
            SetMaterials(0);
        }
        else
        {
            int currentCampaign = Singleton<LoadInScenes>.Instance.CurrentCampaign;
            if (currentCampaign >= 0)
            {
                int materialIndex = 0;
                // Campaigns 1 and 4 use index 2, campaign 3 uses 1, and campaign 2 or any other
                // non-negative value uses 0. A negative campaign leaves the materials unchanged.
                // Materials needs at least three entries.
                switch (currentCampaign)
                {
                    case 1:
                        materialIndex = 2;
                        break;
                    case 2:
                        materialIndex = 0;
                        break;
                    case 3:
                        materialIndex = 1;
                        break;
                    case 4:
                        materialIndex = 2;
                        break;
                }

                SetMaterials(materialIndex);
            }
        }

    }

    public void SetMaterials(int index)
    {
        // The same material goes to every renderer; index must lie within Materials.
        Material mat = Materials[index];
        for (int i = 0; i < Renderers.Length; i++)
        {
            Renderers[i].material = mat;
        }
    }
}
