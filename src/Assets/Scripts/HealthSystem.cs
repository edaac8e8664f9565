/*
 * Holds a player's hit points. Any client can call CmdSendHealthRpc; the server subtracts positive
 * damage and sends the result to every client's label.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class HealthSystem : NetworkBehaviour
{
    [SerializeField] Text healthText;
    [SerializeField] int health = 50;

    void Start()
    {
        health = 50;
        healthText.text = health.ToString();
    }
    void Update()
    {
        // At 5 damage per shot from WeaponSystem, the starting 50 reaches exactly 0 after ten
        // hits.
        if (health == 0)
        {
            Destroy(gameObject);
        }
    }
    [Command(requiresAuthority =false)]
    public void CmdSendHealthRpc(int damage)
    {
        if (damage > 0)
        {
            health -= damage;
        }
        RpcUpdateHealth(health);
    }
    [ClientRpc]
    public void RpcUpdateHealth(int updatedHealth)
    {
        healthText.text = updatedHealth.ToString();
    }
}
