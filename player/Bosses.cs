// The engine's part of the start: the eight bosses of the scene, built inactive with their parts.
using UnityEngine;

public partial class Scene
{
    private Monster[] BuildBosses(Transform r, Transform canvas)
    {
        Monster Boss<T>(string name) where T : Monster
        {
            var boss = Make<T>(name, r, false, "Monster");
            boss.anim = boss.gameObject.AddComponent<Animator>();
            boss.gameObject.AddComponent<AudioSource>();
            return boss;
        }
        return new[] { Boss<Crab>("Crab"), Boss<Eagle>("Eagle"), Boss<Eel>("Eel"), Boss<Octopus>("Octopus"),
            Boss<PirateBoat>("PirateBoat"), Boss<Shark>("Shark"), Boss<SubMarine>("SubMarine"), Boss<Whale>("Whale") };
    }
}
