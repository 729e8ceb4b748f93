// Colours the blurred blobs through LookupTex and adds a reflection from ReflectionTex.
sampler TextureSampler : register(s0);

texture LookupTex;
sampler LookupSampler = sampler_state { Texture = <LookupTex>; };
texture ReflectionTex;
sampler ReflectionSampler = sampler_state { Texture = <ReflectionTex>; };

float4 MetaBlobSpecPixelShader(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord);
    return tex2D(LookupSampler, float2(color.r, color.g)) + tex2D(ReflectionSampler, texCoord) * color.a;
}

technique MetaBlobSpec
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 MetaBlobSpecPixelShader();
    }
}
