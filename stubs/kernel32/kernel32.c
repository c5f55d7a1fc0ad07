/*
 * Stand-in for the three functions of the Windows loader (kernel32.dll) that ELRITRA.LAC
 * declares with [DllImport("kernel32")]: LoadLibrary, GetProcAddress and FreeLibrary.
 * Built with gcc as libkernel32.so beside the assembly, where Mono's DllImport finds it
 * (stubs/native.targets); the library to load may be named LACprima.dll.
 */
#include <dlfcn.h>

void *LoadLibrary(const char *name) { return dlopen(name, RTLD_NOW); }

void *GetProcAddress(void *module, const char *name) { return dlsym(module, name); }

int FreeLibrary(void *module) { return dlclose(module) == 0; }
