// Part of the stand-in for the Unity engine (not a renderer): renderers, materials, textures, text assets, cameras and particles hold state only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Renderer : Component
{
	Material shared;
	[NonSerialized] bool ownsMaterial;

	public bool enabled { get; set; } = true;

	/// <summary>The renderer's own copy of its material, made on the first read.</summary>
	public Material material
	{
		get
		{
			if (!ownsMaterial)
			{
				shared = shared == null ? new Material() : new Material(shared);
				ownsMaterial = true;
			}
			return shared;
		}
		set
		{
			shared = value;
			ownsMaterial = false;
		}
	}
}

public class Material : Object
{
	Dictionary<string, Texture> textures;
	public Color color = Color.white;

	public Material()
	{
		textures = new Dictionary<string, Texture>();
	}

	public Material(Material source)
	{
		name = source.name;
		color = source.color;
		textures = new Dictionary<string, Texture>(source.textures);
	}

	public Texture mainTexture
	{
		get => GetTexture("_MainTex");
		set => SetTexture("_MainTex", value);
	}

	public void SetTexture(string name, Texture texture)
	{
		textures[name] = texture;
	}

	public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture texture) ? texture : null;
}

public class Texture : Object
{
}

public class Texture2D : Texture
{
}

public class TextAsset : Object
{
	public TextAsset(string text)
	{
		this.text = text;
	}

	public string text { get; }
}

public class Camera : Behaviour
{
	public bool orthographic;

	public static Camera[] allCameras => Engine.sceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToArray();

	/// <summary>Origin: the camera's position offset by the point from the screen centre; direction +z.</summary>
	public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0f), new Vector3(0f, 0f, 1f));
}

/// <summary>Draws nothing.</summary>
public class ParticleSystem : Component
{
	public void Play()
	{
	}
}
