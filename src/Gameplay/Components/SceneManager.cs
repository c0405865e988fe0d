#region Using Statements

using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.Util;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GameUtil;
using System.Collections.Generic;

#endregion

namespace BreakLimit.Gameplay.Components
{
    public class SceneManager : DrawableGameComponent
    {

        T2DSceneCamera[] _sceneCams = new T2DSceneCamera[3];
        int _slot;
        bool _isLoaded;

        AsyncSceneLoader _asyncLoader;
        Game _managedGame;

        public EventHandler<EventArgs> OnLoaded;

        public T2DSceneCamera GetCamera(int slot)
        {
            return _sceneCams[slot];
        }

        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
        }

        public SceneManager(Game game)
            : base(game)
        {
            // the main app object
            _managedGame = game;

            // Create the asynchronous scene loader.
            _asyncLoader = new AsyncSceneLoader(game);
            game.Components.Add(_asyncLoader);
        }

        public void UnloadScene(string unloadScene, int slot)
        {
            if (_sceneCams[slot] != null)
            {
                BreakLimit.Game.Instance.SceneLoader.Unload(unloadScene);
                _sceneCams[slot] = null;
            }
        }

        public void LoadScene(string sceneToLoad, int slot)
        {
            // Note which slot to which we're loading.
            _slot = slot;

            // We're not loaded.
            _isLoaded = false;

            // Queue the scene to load.
            _asyncLoader.LoadScene(
                sceneToLoad,                                    // String containing the name of our scene.
                null,                                           // Assemblies for any dynamic scene loading.  Leave blank if you are not using dynamic scene loading.
                new AsyncCallback(OnSceneLoaded),               // Callback to be performed when the scene is loaded.
                null                                            // Object to pass along to our callback.
            );
        }

        void OnSceneLoaded(IAsyncResult ar)
        {
            _isLoaded = true;

            // Get the new scene camera.
            _sceneCams[_slot] = TorqueObjectDatabase.Instance.FindObject<T2DSceneCamera>("Camera");
            _sceneCams[_slot].Name = "Camera" + _slot.ToString();

            if (_slot == 2)
            {
                // Reset her up.
                BreakLimit.Game.Instance.OnLoadedCallback(_sceneCams[_slot], _slot);
            }

            if (OnLoaded != null)
            {
                OnLoaded.Invoke(this, EventArgs.Empty);
                OnLoaded = null;
                System.GC.Collect();
            }
        }

        public void SetScene(int slot)
        {
            if (_sceneCams[slot] != null)
            {
                // Reset her up.
                BreakLimit.Game.Instance.OnLoadedCallback(_sceneCams[slot], slot);
            }
            else
            {
                Assert.Fatal(false, "Camera does not exist!");
            }
        }

        #region IGameComponent Members
        public override void Initialize()
        {
            base.Initialize();
        }
        // here is where we actually update the scene objects
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
        // "Draw" is called to actually render the components
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
        #endregion
    }
}
