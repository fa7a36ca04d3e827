/*
 * Shows the average remaining health of registered units on a fill bar. Each transform raised by
 * EventManager.OnRegisterAlly that has a Health is tracked and its OnHit hooked, and the bar is
 * then shown. Every hit recomputes the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ConvoyUI : MonoBehaviour
{
    protected List<Health> _enemysHealth = new List<Health>();
    public GameObject ConvoySliderObj;
    public Image ConvoySlider;
    protected void OnEnable()
    {
        EventManager.OnRegisterAlly += RegisterEnemy;
        if (ConvoySliderObj != null)
        {
            // The bar stays hidden until the first unit with a Health registers.
            ConvoySliderObj.SetActive(false);
        }
    }

    protected void OnDisable()
    {
        EventManager.OnRegisterAlly -= RegisterEnemy;
    }
    protected void RegisterEnemy(Transform trans)
    {
        var health = trans.GetComponent<Health>();
        if (health != null)
        {
            _enemysHealth.Add(health);
            health.OnHit += OnEnemyHit;
            if (ConvoySliderObj != null)
            {
                ConvoySliderObj.SetActive(true);
            }
        }
    }
    protected void OnEnemyHit()
    {
        float enemyHealth = 0;
        int count = 0;
        for (int i = 0; i < _enemysHealth.Count; i++)
        {
            var health = _enemysHealth[i];
            if (health != null)
            {
                count++;
                // The fill is the mean of each unit's health fraction; for example, units at
                // 50/100 and 100/100 give (0.5 + 1.0) / 2 = 0.75. Destroyed entries compare equal
                // to null and are left out of both the sum and the count.
                enemyHealth += health.CurrentHealth / (float)health.StartHealth;
            }
        }
        ConvoySlider.fillAmount = (enemyHealth / count);
    }

}
