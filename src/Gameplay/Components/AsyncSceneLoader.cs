using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;

namespace BreakLimit.Gameplay.Components
{
    /// <summary>
    /// Loads a scene outside the call that asks for it: LoadScene returns at once, and the scene
    /// is loaded through the engine's SceneLoader in the component's next Update, after which the
    /// callback runs on the game's thread. Screens keep drawing until then.
    /// </summary>
    public class AsyncSceneLoader : GameComponent
    {
        string sceneFile;
        AsyncCallback callback;

        public AsyncSceneLoader(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Queues the scene; a later request replaces one not loaded yet. The assemblies are for
        /// dynamic scene loading, which the game does not use, and the callback's only caller reads
        /// no result, so none is handed on, and no state.
        /// </summary>
        public void LoadScene(string file, List<Assembly> assemblies, AsyncCallback callback, object state)
        {
            sceneFile = file;
            this.callback = callback;
        }

        public override void Update(GameTime gameTime)
        {
            if (sceneFile != null)
            {
                string file = sceneFile;
                sceneFile = null;
                BreakLimit.Game.Instance.SceneLoader.Load(file);
                callback(null);
            }
            base.Update(gameTime);
        }
    }
}
