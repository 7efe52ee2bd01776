/*
 * Stand-in for the three kernel32 calls DLLPlugin makes (LoadLibrary, GetProcAddress, FreeLibrary),
 * over dlopen, dlsym and dlclose, so native plugins load under Mono on Linux. Built as libkernel32.so
 * beside Tallenor.exe; Tallenor.exe.config maps DllImport("kernel32.dll") to it.
 */
#include <dlfcn.h>

void *LoadLibrary(const char *file) { return dlopen(file, RTLD_NOW | RTLD_LOCAL); }

void *GetProcAddress(void *module, const char *name) { return module ? dlsym(module, name) : 0; }

int FreeLibrary(void *module) { return module && dlclose(module) == 0; }
