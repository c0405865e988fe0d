// Stands in for Torque X 2D (GarageGames.Torque.Core): objects and their components, the object database, the
// scene loader and Assert. Registering an object registers its components; MarkForDelete unregisters it at once.
using System;
using System.Collections.Generic;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;

namespace GarageGames.Torque.Core
{
	public static class Assert
	{
		public static void Fatal(bool condition, string message)
		{
			if (!condition)
			{
				throw new InvalidOperationException("Assert.Fatal: " + message);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum)]
	public class TorqueXmlSchemaTypeAttribute : Attribute
	{
	}

	public class TorqueFolder
	{
	}

	public struct TorqueObjectType
	{
		public ulong Bits { get; set; }
	}

	public class TorqueComponent
	{
		public TorqueObject Owner { get; internal set; }

		public virtual void CopyTo(TorqueComponent obj)
		{
		}

		protected virtual bool _OnRegister(TorqueObject owner)
		{
			Owner = owner;
			return true;
		}

		protected virtual void _OnUnregister()
		{
		}

		protected virtual void _RegisterInterfaces(TorqueObject owner)
		{
		}

		public virtual void Dispose()
		{
		}

		internal void Register(TorqueObject owner)
		{
			_RegisterInterfaces(owner);
			_OnRegister(owner);
		}

		internal void Unregister()
		{
			_OnUnregister();
		}
	}

	public class TorqueComponentContainer
	{
		TorqueObject owner;
		internal List<TorqueComponent> List = new List<TorqueComponent>();

		internal TorqueComponentContainer(TorqueObject owner)
		{
			this.owner = owner;
		}

		public T FindComponent<T>() where T : class
		{
			foreach (TorqueComponent component in List)
			{
				T found = component as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public void AddComponent(TorqueComponent component)
		{
			List.Add(component);
			component.Owner = owner;
			if (owner.IsRegistered)
			{
				component.Register(owner);
			}
		}

		public void RemoveComponent(TorqueComponent component)
		{
			if (List.Remove(component) && owner.IsRegistered)
			{
				component.Unregister();
			}
		}
	}

	public class TorqueObject
	{
		bool markForDelete;

		public TorqueObject()
		{
			Components = new TorqueComponentContainer(this);
		}

		public string Name { get; set; }
		public TorqueComponentContainer Components { get; private set; }
		public TorqueFolder Folder { get; set; }
		public bool IsRegistered { get; internal set; }
		public bool IsTemplate { get; set; }
		public bool MarkForTemplate { get; set; }
		public bool MarkForUnregister { get; set; }

		public bool MarkForDelete
		{
			get
			{
				return markForDelete;
			}
			set
			{
				markForDelete = value;
				if (value && IsRegistered)
				{
					TorqueObjectDatabase.Instance.Unregister(this);
				}
			}
		}

		// A copy of what is set on the object, unnamed and unregistered, with a copy of each component (made by
		// the component's own CopyTo).
		public virtual TorqueObject Clone()
		{
			TorqueObject clone = (TorqueObject)MemberwiseClone();
			clone.Name = null;
			clone.IsRegistered = false;
			clone.IsTemplate = false;
			clone.markForDelete = false;
			clone.Components = new TorqueComponentContainer(clone);
			foreach (TorqueComponent component in Components.List)
			{
				TorqueComponent copy = (TorqueComponent)Activator.CreateInstance(component.GetType());
				component.CopyTo(copy);
				clone.Components.AddComponent(copy);
			}
			return clone;
		}
	}

	public class TorqueObjectDatabase
	{
		List<TorqueObject> objects = new List<TorqueObject>();

		// The scene graph of the scene loaded last, while it is registered.
		internal T2DSceneGraph SceneGraph;

		public static TorqueObjectDatabase Instance { get; internal set; } = new TorqueObjectDatabase();

		// A scene object joins its scene graph, or else the loaded scene's, before its components register; an
		// object marked for unregister while registering leaves once that ends.
		public bool Register(TorqueObject obj)
		{
			if (obj.IsRegistered)
			{
				return false;
			}
			objects.Add(obj);
			obj.IsRegistered = true;
			obj.MarkForDelete = false;
			obj.MarkForUnregister = false;
			T2DSceneObject sceneObject = obj as T2DSceneObject;
			T2DSceneGraph sceneGraph = sceneObject != null ? sceneObject.SceneGraph ?? SceneGraph : null;
			if (sceneGraph != null)
			{
				sceneGraph.AddObject(sceneObject);
			}
			foreach (TorqueComponent component in obj.Components.List.ToArray())
			{
				component.Register(obj);
			}
			if (obj.MarkForUnregister)
			{
				Unregister(obj);
			}
			return true;
		}

		// The object leaves the database, its scene graph and the process list; its components' _OnUnregister run.
		// A scene graph takes its objects along.
		public void Unregister(TorqueObject obj)
		{
			if (!obj.IsRegistered)
			{
				return;
			}
			objects.Remove(obj);
			obj.IsRegistered = false;
			if (obj == SceneGraph)
			{
				SceneGraph = null;
			}
			if (obj is T2DSceneGraph)
			{
				foreach (TorqueObject member in objects.FindAll(o => o is T2DSceneObject && ((T2DSceneObject)o).SceneGraph == obj))
				{
					Unregister(member);
				}
			}
			T2DSceneObject sceneObject = obj as T2DSceneObject;
			if (sceneObject != null && sceneObject.SceneGraph != null)
			{
				sceneObject.SceneGraph.RemoveObject(sceneObject);
			}
			ProcessList.Instance.RemoveObject(obj);
			foreach (TorqueComponent component in obj.Components.List.ToArray())
			{
				component.Unregister();
			}
		}

		public TorqueObject FindObject(string name)
		{
			return FindObject<TorqueObject>(name);
		}

		public T FindObject<T>(string name) where T : class
		{
			foreach (TorqueObject obj in objects)
			{
				if (obj.Name == name && obj is T)
				{
					return obj as T;
				}
			}
			return null;
		}
	}

	// The .txscene files are the engine's own scenes and are not read: loading one makes what every scene holds,
	// a scene graph and its camera named "Camera", and registers them; unloading unregisters them, and with the
	// scene graph every object in it.
	public class SceneLoader
	{
		Dictionary<string, List<TorqueObject>> loaded = new Dictionary<string, List<TorqueObject>>();

		public void Load(string sceneFile)
		{
			T2DSceneGraph sceneGraph = new T2DSceneGraph();
			T2DSceneCamera camera = new T2DSceneCamera();
			camera.Name = "Camera";
			camera.SceneGraph = sceneGraph;
			List<TorqueObject> objects;
			if (!loaded.TryGetValue(sceneFile, out objects))
			{
				objects = new List<TorqueObject>();
				loaded.Add(sceneFile, objects);
			}
			objects.Add(sceneGraph);
			objects.Add(camera);
			TorqueObjectDatabase.Instance.Register(sceneGraph);
			TorqueObjectDatabase.Instance.Register(camera);
			TorqueObjectDatabase.Instance.SceneGraph = sceneGraph;
		}

		public void Unload(string sceneFile)
		{
			List<TorqueObject> objects;
			if (loaded.TryGetValue(sceneFile, out objects))
			{
				loaded.Remove(sceneFile);
				foreach (TorqueObject obj in objects)
				{
					TorqueObjectDatabase.Instance.Unregister(obj);
				}
			}
		}
	}
}
