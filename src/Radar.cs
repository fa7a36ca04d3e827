/*
 * Minimap holding a list of blips, each an image cloned from a prefab and tied to a world
 * transform. Once Initialize has sized the radius from the radar rectangle, every physics step
 * rotates the radar by the player's heading. It then places each blip at its flat offset from the
 * player, divided by Zoom and capped at two thirds of the radius. Blips whose target is gone are
 * dropped during that pass.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Radar : MonoBehaviour {

    protected List<Blip> Blips = new List<Blip>();

    [Serializable]
    public class Blip
    {
        public Transform target;
        public Image image;
    }

    private float Radius = 100f;
    public float Zoom = 1f;
    public RectTransform thisRadar;
    public Image EnemyPrefab;
    public Image AllyPrefab;
    public Image DestinationPrefab;
    public RectTransform Map;
    public AnimationCurve radarDistance;
    protected Transform player;

    private bool initialized;

    protected virtual void Initialize()
    {
        SetRadar();
        initialized = true;
    }

    public void SetRadar()
    {
        // E.g. a radar 300 wide gives a radius of 200, so blips stop about 133.3 from the centre.
        Radius = thisRadar.sizeDelta.x / 1.5f;
    }

    public void ResetRadar()
    {
        foreach (Blip blip in Blips)
            Destroy(blip.image.gameObject);
        Blips.Clear();
    }

    protected void SetEntitiy(Transform enemy, Image blipPrefab)
    {
        Blip blip = new Blip();

        blip.target = enemy;
        // The clone shares the prefab's parent, so it sits in the same radar space, and it is
        // switched on explicitly.
        blip.image = Instantiate(blipPrefab, blipPrefab.transform.parent);

        blip.image.gameObject.SetActive(true);

        ResetBlip(blip);

        Blips.Add(blip);
    }

    protected void RemoveEntity(Transform enemy)
    {
        Blip blip = Blips.Find(x => x.target == enemy);
        if (blip != null)
        {
            Blips.Remove(blip);
            Destroy(blip.image);
        }
    }

    void RemoveEntity(Blip blip)
    {
        Blips.Remove(blip);
        Destroy(blip.image);
    }

    public void ResetBlip(Blip blip)
    {
        blip.image.color = Color.white;
    }

    void FixedUpdate()
    {
        if (initialized)
            UpdateRadar();
    }

    public void UpdateRadar()
    {
        thisRadar.transform.localEulerAngles = new Vector3(0, 0, GetPlayerRotation());

        Vector2 playerPosition;

        for (int i = 0; i < Blips.Count; i++)
        {
            Blip blip = Blips[i];
			
            if (blip.target == null)
				{
					RemoveEntity(blip);
					continue;
				}
		
            // Blips turn opposite to their target's heading.
            blip.image.transform.localEulerAngles = new Vector3(0, 0, blip.target.eulerAngles.y * -1f);

            playerPosition = new Vector2(player.position.x, player.position.z);
            Vector2 difference = new Vector2(blip.target.position.x, blip.target.position.z) - playerPosition;

            float enemyDistance = difference.magnitude / Zoom;
            difference.Normalize();
            // E.g. with Zoom 2 and a radius of 150, a target 300 away scales to 150 and is capped
            // to 100.
            difference *= enemyDistance > Radius / 3f * 2 ? Radius / 3f * 2 : enemyDistance;

            blip.image.transform.localPosition = difference;
        }
    }

    protected virtual float GetPlayerRotation()
    {
        return player.localEulerAngles.y;
    }
}
