/*
 * Checks the gold hunt's Controller and the menu's SceneController by sending their messages by
 * hand, with no physics step between calls. The constructor runs afresh for each Fact and builds a
 * Player-tagged object with its three texts, then sends Start. Each test sets axes, sends Update,
 * FixedUpdate or a contact message, and reads texts, positions, velocities and activeSelf.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Scene 1: the gold hunt, the shots and the enemy hits
public class GoldTests : HostTest
{
    private readonly Controller player;

    /// <summary>
    /// HostTest's constructor runs first, so the player is built in an empty scene with deltaTime
    /// 0.1.
    /// </summary>
    public GoldTests()
    {
        player = Spawn<Controller>(0, 0, 0, "Player");
        player.speed = 10;
        player.rotSpeed = 900;
        player.bulletSpeed = 20;
        player.healthText = new GameObject("HP").AddComponent<Text>();
        player.goldText = new GameObject("Gold").AddComponent<Text>();
        player.winText = new GameObject("Win").AddComponent<Text>();
        player.gameObject.SendMessage("Start");
    }

    [Fact]
    public void PlayerTurnsDrivesAndPicksUpGold()
    {
        // 900 * 0.1 = 90 degrees right, then 10 * 0.1 = 1 forward
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        player.gameObject.SendMessage("Update");
        // The turn comes before the drive, so forward is already +x when the 1 unit is added.
        Near(1, 0, 0, player.transform.position);

        Collider gold = Spawn<Collider>(1, 0, 0, "Gold");
        player.gameObject.SendMessage("OnTriggerEnter", gold);
        Assert.Equal("Gold: 1", player.goldText.text);
        // A picked-up piece is deactivated, so FindObjectsOfType and Example's contact check stop
        // seeing it.
        Assert.False(gold.gameObject.activeSelf);
        Assert.Equal(string.Empty, player.winText.text);
    }

    [Fact]
    public void OnlyGoldCountsAndThirtyWin()
    {
        Collider rock = Spawn<Collider>(0, 0, 1);
        player.gameObject.SendMessage("OnTriggerEnter", rock);
        Assert.Equal("Gold: 0", player.goldText.text);
        Assert.True(rock.gameObject.activeSelf);

        for (int gold = 1; gold <= 30; gold++)
        {
            // This is checked before each pickup, so the win text first appears on the 30th.
            Assert.Equal(string.Empty, player.winText.text);
            player.gameObject.SendMessage("OnTriggerEnter", Spawn<Collider>(0, 0, gold, "Gold"));
        }
        Assert.Equal("Gold: 30", player.goldText.text);
        Assert.Equal("CONGRATULATIONS!", player.winText.text);
    }

    [Fact]
    public void Fire1MakesOneBulletAtThePlayersPosePerPress()
    {
        GameObject prefab = new GameObject("Bullet");
        prefab.AddComponent<Rigidbody>();
        prefab.SetActive(false);
        player.bulletPrefab = prefab;
        player.transform.position = new Vector3(1, 2, 3);
        // Yaw 90 turns forward from +z to +x, so the bullet's velocity is bulletSpeed 20 along x.
        player.transform.rotation = Quaternion.Euler(0, 90, 0);

        Input.SetAxis("Fire1", 1);
        player.gameObject.SendMessage("FixedUpdate");
        // A second call with Fire1 still held adds no bullet.
        player.gameObject.SendMessage("FixedUpdate");
        Rigidbody bullet = Assert.Single(Bullets());
        Near(1, 2, 3, bullet.transform.position);
        Near(20, 0, 0, bullet.velocity);

        Input.SetAxis("Fire1", 0);
        player.gameObject.SendMessage("FixedUpdate");
        Input.SetAxis("Fire1", 1);
        player.gameObject.SendMessage("FixedUpdate");
        Assert.Equal(2, Bullets().Length);
    }

    private static Rigidbody[] Bullets()
    {
        // Instantiate keeps the name "Bullet", and the inactive prefab is left out by
        // FindObjectsOfType.
        return Object.FindObjectsOfType<Rigidbody>().Where(body => body.gameObject.name == "Bullet").ToArray();
    }

    [Fact]
    public void EnemyHitsTakeTenHpUntilThePlayerIsDisabled()
    {
        // One Collision is reused, so repeated hits from the same enemy each count.
        Collision enemy = new Collision(Spawn<Collider>(0, 0, 1, "Enemy"));
        player.gameObject.SendMessage("OnCollisionEnter", enemy);
        Assert.Equal("HP: 90", player.healthText.text);

        player.gameObject.SendMessage("OnCollisionEnter", new Collision(Spawn<Collider>(0, 0, -1)));
        Assert.Equal("HP: 90", player.healthText.text);

        // Eight more hits take 90 down by 80 to 10.
        for (int hit = 2; hit <= 9; hit++)
        {
            player.gameObject.SendMessage("OnCollisionEnter", enemy);
        }
        Assert.Equal("HP: 10", player.healthText.text);
        Assert.True(player.gameObject.activeSelf);
        player.gameObject.SendMessage("OnCollisionEnter", enemy);
        Assert.Equal("HP: 0", player.healthText.text);
        Assert.False(player.gameObject.activeSelf);
    }
}

public class MenuTests : HostTest
{
    [Fact]
    public void MenuLoadsSceneZeroForwardAndOneRight()
    {
        List<int> loaded = new List<int>();
        SceneController menu = new GameObject("Menu").AddComponent<SceneController>();
        // loaded.Add records each index that LoadScene raises. The first load empties the scene,
        // but the test still holds the menu and messages it directly.
        SceneManager.sceneLoaded += loaded.Add;
        Input.SetAxis("Vertical", 1);
        menu.gameObject.SendMessage("Update");
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        menu.gameObject.SendMessage("Update");
        // The event is static, so a handler left on it would record later tests' loads.
        SceneManager.sceneLoaded -= loaded.Add;
        Assert.Equal(new[] { 0, 1 }, loaded);
    }
}
