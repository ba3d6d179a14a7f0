/*
 * Plays the named armature animation once at spawn, draws it above other sprites, and destroys the
 * object when the animation fires a "DEATH" frame event.
 */
using UnityEngine;
using DragonBones;

public class Dust基本特效Dust : MonoBehaviour
{
    public DragonBones.UnityArmatureComponent Arm;

    public string Name;
    
    // Start is called before the first frame update
    void Start()
    {
        Arm.AddEventListener("frameEvent", this.动画事件响应);
        Arm.animation.Play(Name,-1);

        // Order 10000 draws the effect above the y-sorted units.
        Arm.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 10000;
    }

    void 动画事件响应(string type, EventObject obj)
    {
        if(obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }
}
