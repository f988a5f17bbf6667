/*
 * Plain native stand-in for the Windows-only native side, for running under Mono on Linux.
 * It stands in for ToyboxApi.dll (the project's Direct3D 9 wrapper), for d3d9.dll (only as a
 * library that LoadLibraryW can "load") and for the kernel32 and user32 calls the C# makes.
 * It is not a renderer: it draws nothing. Drawing and presenting calls only return success;
 * textures are plain memory (ARGB32, 4 bytes a pixel) that Lock hands out and UpdateSurface copies.
 * The user32 calls see no Win32 windows: EnumWindows enumerates none, the window queries answer 0.
 * Copied beside the exe as libToyboxApi.so, libkernel32.so and libuser32.so.
 */
#include <stdbool.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { void *WindowHandle; int32_t ViewportX, ViewportY; int32_t UseStencil; } __attribute__((packed)) ToyboxGraphicsDeviceParameters;
typedef struct { int32_t X, Y, SizeX, SizeY; float MinZ, MaxZ; } __attribute__((packed)) ToyboxViewport;
typedef struct { uint8_t NonPowerOfTwo, NonSquare; uint32_t MaximumSizeX, MaximumSizeY; } __attribute__((packed)) ToyboxTextureCaps;
typedef struct { void *Bits; int32_t Stride; } __attribute__((packed)) ToyboxTextureData;
typedef struct { int32_t Left, Top, Right, Bottom; } __attribute__((packed)) ToyboxRectangle; /* right/bottom exclusive */
typedef struct { int32_t X, Y; } __attribute__((packed)) Vector2I;

typedef struct { int32_t width, height; uint8_t *bits; } Texture;

/* Graphics device */

void *Toybox_GraphicsDevice_New(void) { return calloc(1, sizeof(int)); }
void Toybox_GraphicsDevice_Delete(void *dev) { free(dev); }
bool Toybox_GraphicsDevice_Initialize(void *dev, void *d3d9, const ToyboxGraphicsDeviceParameters *p) { return true; }
int32_t Toybox_GraphicsDevice_Reset(void *dev, const ToyboxGraphicsDeviceParameters *p) { return 0; }

bool Toybox_GraphicsDevice_GetTextureCaps(void *dev, ToyboxTextureCaps *caps)
{
	caps->NonPowerOfTwo = 1;
	caps->NonSquare = 1;
	caps->MaximumSizeX = 4096;
	caps->MaximumSizeY = 4096;
	return true;
}

uint32_t Toybox_GraphicsDevice_GetAvailableTextureMemorySize(void *dev) { return 256u * 1024 * 1024; }
void Toybox_GraphicsDevice_SetViewport(void *dev, const ToyboxViewport *vp) { }
void Toybox_GraphicsDevice_SetTransform(void *dev, uint32_t which, const float *m) { }
void Toybox_GraphicsDevice_SetTexture(void *dev, void *tex) { }
void Toybox_GraphicsDevice_SetRenderState(void *dev, uint32_t state, uint32_t value) { }
int32_t Toybox_GraphicsDevice_Clear(void *dev, uint32_t argb) { return 0; }
int32_t Toybox_GraphicsDevice_BeginScene(void *dev) { return 0; }
int32_t Toybox_GraphicsDevice_EndScene(void *dev) { return 0; }
int32_t Toybox_GraphicsDevice_Present(void *dev) { return 0; }
int32_t Toybox_GraphicsDevice_TestCooperativeLevel(void *dev) { return 0; }
void Toybox_GraphicsDevice_DrawSpritePrimitives(void *dev, const void *vertices, const void *indices, uint32_t first, uint32_t count) { }
int32_t Toybox_GraphicsDevice_SetupStencil(void *dev, uint8_t mode) { return 0; }
int32_t Toybox_GraphicsDevice_SetRenderTarget(void *dev, void *tex) { return 0; }

void Toybox_GraphicsDevice_UpdateSurface(void *dev, void *source, const ToyboxRectangle *r, void *destination, const Vector2I *point)
{
	Texture *src = source, *dst = destination;
	size_t bytes = (size_t)(r->Right - r->Left) * 4;
	for (int32_t y = r->Top; y < r->Bottom; y++) {
		memcpy(dst->bits + ((size_t)(point->Y + y - r->Top) * dst->width + point->X) * 4,
			src->bits + ((size_t)y * src->width + r->Left) * 4, bytes);
	}
}

/* Texture */

void *Toybox_Texture_New(void) { return calloc(1, sizeof(Texture)); }

void Toybox_Texture_Delete(void *tex)
{
	free(((Texture *)tex)->bits);
	free(tex);
}

int32_t Toybox_Texture_Reset(void *tex, void *dev, const Vector2I *size, uint32_t usage, uint32_t pool)
{
	Texture *t = tex;
	free(t->bits);
	t->width = size->X;
	t->height = size->Y;
	t->bits = calloc((size_t)size->X * size->Y, 4);
	return 0;
}

int32_t Toybox_Texture_Lock(void *tex, const ToyboxRectangle *r, ToyboxTextureData *out)
{
	Texture *t = tex;
	out->Bits = t->bits + ((size_t)r->Top * t->width + r->Left) * 4;
	out->Stride = t->width * 4;
	return 0;
}

int32_t Toybox_Texture_Unlock(void *tex) { return 0; }

/* kernel32 */

static int d3d9_module, process_module;

void *LoadLibraryW(const uint16_t *name)
{
	const char *d3d9 = "d3d9.dll";
	for (int i = 0; ; i++) {
		uint16_t c = name[i];
		if (c >= 'A' && c <= 'Z') {
			c += 'a' - 'A';
		}
		if (c != (uint8_t)d3d9[i]) {
			return NULL;
		}
		if (c == 0) {
			return &d3d9_module;
		}
	}
}

int32_t FreeLibrary(void *module) { return 1; }
void *GetModuleHandleW(const uint16_t *name) { return &process_module; }

/* user32 */

int32_t EnumWindows(void *callback, intptr_t lParam) { return 1; }

uint32_t GetWindowThreadProcessId(void *window, uint32_t *processId)
{
	*processId = 0;
	return 0;
}

int32_t GetClassNameW(void *window, uint16_t *className, int32_t maxCount)
{
	if (maxCount > 0) {
		className[0] = 0;
	}
	return 0;
}

int32_t GetWindowLongW(void *window, int32_t index) { return 0; }
int32_t SetWindowLongW(void *window, int32_t index, int32_t value) { return 0; }
