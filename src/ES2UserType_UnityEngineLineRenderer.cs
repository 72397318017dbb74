/*
 * ES2 type handler for LineRenderer that writes widths, colors, point count, rendering, material,
 * lightmap, probe and sorting settings, and finally the point positions. Read(reader) gets or
 * creates a LineRenderer and fills it through Read(reader, c). The stream has no field markers, so
 * Write and Read(reader, c) must list the same types in the same order. Adding, removing or
 * reordering a value on one side shifts every value after it on the other side.
 */
using UnityEngine;
using UnityEngine.UI;

using ES2Internal;

public class ES2UserType_UnityEngineLineRenderer : ES2Type
{
    public override void Write(object obj , ES2Writer writer)
    {
        var component = (LineRenderer)obj;
        
        writer.Write<float>(component.startWidth);
	writer.Write<float>(component.endWidth);
	writer.Write<float>(component.widthMultiplier);
	writer.Write<Color>(component.startColor);
	writer.Write<Color>(component.endColor);
	writer.Write<Gradient>(component.colorGradient);
	// The count is stored here, but the point array is written last. Read sets the count early and
	// then hands the final array to SetPositions.
	writer.Write<int>(component.positionCount);
	writer.Write<bool>(component.useWorldSpace);
	writer.Write<bool>(component.loop);
	writer.Write<int>(component.numCornerVertices);
	writer.Write<int>(component.numCapVertices);
	writer.Write<LineTextureMode>(component.textureMode);
	writer.Write<LineAlignment>(component.alignment);
	writer.Write<bool>(component.enabled);
	writer.Write<UnityEngine.Rendering.ShadowCastingMode>(component.shadowCastingMode);
	writer.Write<bool>(component.receiveShadows);
	writer.Write<Material>(component.material);
	writer.Write<Material>(component.sharedMaterial);
	writer.Write<Material>(component.materials);
	writer.Write<Material>(component.sharedMaterials);
	writer.Write<int>(component.lightmapIndex);
	writer.Write<int>(component.realtimeLightmapIndex);
	writer.Write<Vector4>(component.lightmapScaleOffset);
	writer.Write<MotionVectorGenerationMode>(component.motionVectorGenerationMode);
	writer.Write<Vector4>(component.realtimeLightmapScaleOffset);
	writer.Write<UnityEngine.Rendering.LightProbeUsage>(component.lightProbeUsage);
	writer.Write<GameObject>(component.lightProbeProxyVolumeOverride);
	writer.Write<Transform>(component.probeAnchor);
	writer.Write<UnityEngine.Rendering.ReflectionProbeUsage>(component.reflectionProbeUsage);
	writer.Write<string>(component.sortingLayerName);
	writer.Write<int>(component.sortingLayerID);
	writer.Write<int>(component.sortingOrder);
	// These four properties are written a second time. Read consumes the second copies too and
	// assigns the same properties again, so both copies must stay to keep the stream aligned.
	writer.Write<Vector4>(component.lightmapScaleOffset);
	writer.Write<Transform>(component.probeAnchor);
	writer.Write<UnityEngine.Rendering.ShadowCastingMode>(component.shadowCastingMode);
	writer.Write<UnityEngine.Rendering.LightProbeUsage>(component.lightProbeUsage);
	// GetPositions fills a buffer sized to the current positionCount, so the array written has
	// exactly that many points.
	Vector3[] positions0 = new Vector3[component.positionCount];
	component.GetPositions(positions0);
	writer.Write<Vector3>(positions0);
	}

	public override object Read(ES2Reader reader)
	{
        var component = ES2Type.GetOrCreate<LineRenderer>();
        Read(reader, component);
        return component;
	}

    public override void Read(ES2Reader reader , object c)
    {
        // Each read matches the Write call in the same position. Reading a different type at any
        // step misreads every field after it.
        var component = (LineRenderer)c;
        
	component.startWidth = reader.Read<float>();
	component.endWidth = reader.Read<float>();
	component.widthMultiplier = reader.Read<float>();
	component.startColor = reader.Read<Color>();
	component.endColor = reader.Read<Color>();
	component.colorGradient = reader.Read<Gradient>();
	component.positionCount = reader.Read<int>();
	component.useWorldSpace = reader.Read<bool>();
	component.loop = reader.Read<bool>();
	component.numCornerVertices = reader.Read<int>();
	component.numCapVertices = reader.Read<int>();
	component.textureMode = reader.Read<LineTextureMode>();
	component.alignment = reader.Read<LineAlignment>();
	component.enabled = reader.Read<bool>();
	component.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
	component.receiveShadows = reader.Read<bool>();
	component.material = reader.Read<Material>();
	component.sharedMaterial = reader.Read<Material>();
	component.materials = reader.ReadArray<Material>();
	component.sharedMaterials = reader.ReadArray<Material>();
	component.lightmapIndex = reader.Read<int>();
	component.realtimeLightmapIndex = reader.Read<int>();
	component.lightmapScaleOffset = reader.Read<Vector4>();
	component.motionVectorGenerationMode = reader.Read<MotionVectorGenerationMode>();
	component.realtimeLightmapScaleOffset = reader.Read<Vector4>();
	component.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
	component.lightProbeProxyVolumeOverride = reader.Read<GameObject>();
	component.probeAnchor = reader.Read<Transform>();
	component.reflectionProbeUsage = reader.Read<UnityEngine.Rendering.ReflectionProbeUsage>();
	component.sortingLayerName = reader.Read<string>();
	component.sortingLayerID = reader.Read<int>();
	component.sortingOrder = reader.Read<int>();
	component.lightmapScaleOffset = reader.Read<Vector4>();
	component.probeAnchor = reader.Read<Transform>();
	component.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
	component.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
	// The points come from the array at the end of the stream, which Write produced from
	// GetPositions.
	component.SetPositions(reader.ReadArray<Vector3>());
	}

	/// <summary>
	/// Registers this handler for the LineRenderer type.
	/// </summary>
	public ES2UserType_UnityEngineLineRenderer() : base(typeof(LineRenderer))
	{  }
}
