// Blurs the fluid layer along SampleOffsets, weighted by SampleWeights.
sampler TextureSampler : register(s0);

float2 SampleOffsets[15];
float SampleWeights[15];

float4 BlurPixelShader(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = 0;
    for (int i = 0; i < 15; i++)
        color += tex2D(TextureSampler, texCoord + SampleOffsets[i]) * SampleWeights[i];
    return color;
}

technique GaussianBlur
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 BlurPixelShader();
    }
}
