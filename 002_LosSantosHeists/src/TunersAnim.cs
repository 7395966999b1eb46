using GTA;
using GTA.Native;
using LosSantosHeists;

namespace LS_Heists
{
    /// <summary>
    /// The Tuners container scene in the Bahama Mamas basement: the player takes the lock off
    /// the container with the clip's cutting tool, and the doors swing open. containerdrill1 is
    /// called every tick with the container and its lock, and steps on containerswitch1: -1 idle
    /// (the finale sets 0), 0 waits at the lock for Context, 1 starts the scene once the slide
    /// has settled, 2 waits for it, and 3 means the container is open.
    /// </summary>
    public static class TunersAnim
    {
        const string Dict = "anim@scripted@player@mission@tunf_train_ig1_container_p1@male@";

        public static int containerswitch1 = -1;

        static Prop grinder;
        static int scene;
        static int timer;

        public static void containerdrill1(Prop container, Prop lockprop)
        {
            if (container == null || lockprop == null)
            {
                return;
            }

            switch (containerswitch1)
            {
                case 0:
                    if (SceneSteps.Prompted(lockprop.Position, "Press ~INPUT_CONTEXT~ to drill the lock off the container"))
                    {
                        SceneSteps.SlideToStart(container, Dict, "action");
                        grinder = SceneSteps.HiddenProp("tr_prop_tr_grinder_01a", lockprop.Position);
                        // The slide gets a second before the scene takes the player over.
                        timer = Game.GameTime + 1000;
                        containerswitch1 = 1;
                    }
                    break;

                case 1:
                    if (Game.GameTime > timer)
                    {
                        // The lock is let go so the scene can drop it; the container keeps its
                        // place and the doors hold open on the scene's last frame.
                        lockprop.IsPositionFrozen = false;
                        scene = SceneSteps.Start(container, Dict, "action", false, (grinder, "action_angle_grinder"), (lockprop, "action_lock"), (container, "action_container"));
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, scene, true);
                        timer = Game.GameTime + 10000;
                        containerswitch1 = 2;
                    }
                    break;

                case 2:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        grinder.Delete();
                        grinder = null;
                        // The cut lock is hidden, not deleted: the finale's CleanUp deletes it.
                        lockprop.IsVisible = false;
                        lockprop.IsCollisionEnabled = false;
                        Game.Player.Character.Task.ClearAll();
                        containerswitch1 = 3;
                    }
                    break;
            }
        }
    }
}
