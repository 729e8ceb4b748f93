// Fills the bubble outline with BeerTexture, moved by BubblePosition, inside BubbleTextureMask.
sampler TextureSampler : register(s0);

texture BeerTexture;
sampler BeerSampler = sampler_state { Texture = <BeerTexture>; AddressU = Wrap; AddressV = Wrap; };
texture BubbleTextureMask;
sampler MaskSampler = sampler_state { Texture = <BubbleTextureMask>; };
float2 BubblePosition;

float4 BubblePixelShader(float2 texCoord : TEXCOORD0, float4 tint : COLOR0) : COLOR0
{
    float4 beer = tex2D(BeerSampler, texCoord + BubblePosition) * tex2D(MaskSampler, texCoord).a;
    return tex2D(TextureSampler, texCoord) * tint + beer;
}

technique Bubble
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 BubblePixelShader();
    }
}
