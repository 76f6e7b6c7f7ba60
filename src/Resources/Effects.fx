// Textured, optionally lit geometry: the one technique that Kraken draws with.
float4x4 xWorld;
float4x4 xView;
float4x4 xProjection;
bool xEnableLighting;
float3 xLightDirection;
float xAmbient;
Texture xTexture;

sampler TextureSampler = sampler_state { texture = <xTexture>; magfilter = LINEAR; minfilter = LINEAR; mipfilter = LINEAR; AddressU = mirror; AddressV = mirror; };

struct VertexToPixel
{
    float4 Position : POSITION;
    float2 TexCoords : TEXCOORD0;
    float LightingFactor : TEXCOORD1;
};

VertexToPixel TexturedVS(float4 inPos : POSITION, float3 inNormal : NORMAL, float2 inTexCoords : TEXCOORD0)
{
    VertexToPixel Output = (VertexToPixel)0;
    float4x4 preWorldViewProjection = mul(mul(xWorld, xView), xProjection);
    Output.Position = mul(inPos, preWorldViewProjection);
    Output.TexCoords = inTexCoords;
    Output.LightingFactor = 1;
    if (xEnableLighting)
        Output.LightingFactor = saturate(dot(normalize(mul(inNormal, (float3x3)xWorld)), -xLightDirection));
    return Output;
}

float4 TexturedPS(VertexToPixel PSIn) : COLOR0
{
    float4 color = tex2D(TextureSampler, PSIn.TexCoords);
    color.rgb *= saturate(PSIn.LightingFactor + xAmbient);
    return color;
}

technique Textured
{
    pass Pass0
    {
        VertexShader = compile vs_2_0 TexturedVS();
        PixelShader = compile ps_2_0 TexturedPS();
    }
}
