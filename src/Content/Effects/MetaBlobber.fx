// Turns the summed particle intensity into blobs through LookupTex.
sampler TextureSampler : register(s0);

texture LookupTex;
sampler LookupSampler = sampler_state { Texture = <LookupTex>; };

float4 MetaBlobPixelShader(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord);
    return tex2D(LookupSampler, float2(color.r, color.g));
}

technique MetaBlob
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 MetaBlobPixelShader();
    }
}
