// Stand-in for the Unity engine: Material and Shader (hold their properties; draw nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Shader shader { get; set; }

		// Shader source as the old API took it: the shader is named by the first quoted string.
		public Material(string contents)
		{
			int a = contents != null ? contents.IndexOf('"') : -1;
			int b = a >= 0 ? contents.IndexOf('"', a + 1) : -1;
			shader = new Shader();
			shader.name = b > a ? contents.Substring(a + 1, b - a - 1) : "";
			name = "";
		}

		public Material(Shader shader) { this.shader = shader; name = ""; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { m_Textures[propertyName] = value; }

		// No GPU: there is no pass to activate; report success as Unity does for a valid pass.
		public bool SetPass(int pass) { return true; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

		public static void SetGlobalFloat(string propertyName, float value) { s_GlobalFloats[propertyName] = value; }
	}
}
