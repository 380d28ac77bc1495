/*
 * Stand-in for the Windows calls of RestartableProcessLib (User32.dll and kernel32.dll) under
 * Mono on Linux. Windows is the host and is not rebuilt: this answers the five functions that
 * NativeMethods calls, for the windows of this process only, through Mono's own Windows Forms
 * (reached with the Mono embedding API), and keeps the restart registration in the process.
 * RestartableProcessLib.dll.config maps User32.dll and kernel32.dll to this library.
 */
#include <stdint.h>
#include <string.h>
#include <mono/metadata/appdomain.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

#define S_OK 0
#define E_INVALIDARG ((int32_t)0x80070057)
#define HRESULT_ERROR_NOT_FOUND ((int32_t)0x80070490)
#define HRESULT_ERROR_INSUFFICIENT_BUFFER ((int32_t)0x8007007A)
#define RESTART_MAX_CMD_LINE 1024

static uint16_t restart_command_line[RESTART_MAX_CMD_LINE];
static uint32_t restart_flags;
static int restart_registered;

static MonoClass *forms_class(const char *name)
{
    MonoImage *image = mono_image_loaded("System.Windows.Forms");
    return image ? mono_class_from_name(image, "System.Windows.Forms", name) : NULL;
}

/* Calls a static or instance method by name and returns its result, or NULL when it throws. */
static MonoObject *invoke(MonoClass *klass, const char *name, int param_count, void *obj, void **args)
{
    MonoObject *exception = NULL;
    MonoMethod *method = mono_class_get_method_from_name(klass, name, param_count);
    MonoObject *result = mono_runtime_invoke(method, obj, args, &exception);
    return exception ? NULL : result;
}

/* The Hwnd itself when its window is not destroyed yet, else NULL. */
static MonoObject *alive(MonoClass *hwnd_class, MonoObject *hwnd)
{
    MonoBoolean zombie = 0;
    if (hwnd)
        mono_field_get_value(hwnd, mono_class_get_field_from_name(hwnd_class, "zombie"), &zombie);
    return zombie ? NULL : hwnd;
}

/* The live Hwnd of this process for a handle, or NULL. */
static MonoObject *live_hwnd(intptr_t handle)
{
    MonoClass *hwnd_class = forms_class("Hwnd");
    void *args[] = { &handle };
    return hwnd_class ? alive(hwnd_class, invoke(hwnd_class, "ObjectFromHandle", 1, NULL, args)) : NULL;
}

int SendMessage(int hWnd, int msg, int wParam, intptr_t lParam)
{
    intptr_t handle = hWnd, w = wParam;
    void *args[] = { &handle, &msg, &w, &lParam };
    MonoObject *result = live_hwnd(handle) ? invoke(forms_class("XplatUI"), "SendMessage", 4, NULL, args) : NULL;
    return result ? (int)*(intptr_t *)mono_object_unbox(result) : 0;
}

int FindWindowW(const uint16_t *className, const uint16_t *windowName)
{
    MonoClass *hwnd_class = forms_class("Hwnd");
    MonoObject *windows = NULL;
    MonoArray *all;
    int count, size = 0, start = 0, i;
    (void)className;
    if (!hwnd_class || !windowName)
        return 0;
    while (windowName[size])
        size++;
    mono_field_static_get_value(mono_class_vtable(mono_domain_get(), hwnd_class),
                                mono_class_get_field_from_name(hwnd_class, "windows"), &windows);
    MonoObject *values = invoke(mono_object_get_class(windows), "get_Values", 0, windows, NULL);
    count = *(int *)mono_object_unbox(invoke(mono_object_get_class(values), "get_Count", 0, values, NULL));
    all = mono_array_new(mono_domain_get(), mono_get_object_class(), count);
    void *copy_args[] = { all, &start };
    invoke(mono_object_get_class(values), "CopyTo", 2, values, copy_args);
    for (i = 0; i < count; i++) {
        MonoObject *hwnd = mono_array_get(all, MonoObject *, i);
        intptr_t handle = *(intptr_t *)mono_object_unbox(invoke(hwnd_class, "get_Handle", 0, hwnd, NULL));
        MonoString *text = NULL;
        void *text_args[] = { &handle, &text };
        MonoObject *found = alive(hwnd_class, hwnd) ? invoke(forms_class("XplatUI"), "GetText", 2, NULL, text_args) : NULL;
        if (found && *(MonoBoolean *)mono_object_unbox(found) && text && mono_string_length(text) == size
            && memcmp(mono_string_chars(text), windowName, size * sizeof(uint16_t)) == 0)
            return (int)handle;
    }
    return 0;
}

int SetForegroundWindow(int hWnd)
{
    intptr_t handle = hWnd;
    void *args[] = { &handle };
    if (!live_hwnd(handle))
        return 0;
    invoke(forms_class("XplatUI"), "SetForegroundWindow", 1, NULL, args);
    return 1;
}

uint32_t RegisterApplicationRestart(const uint16_t *commandLine, uint32_t flags)
{
    size_t length = 0, i;
    while (commandLine && commandLine[length])
        length++;
    if (length >= RESTART_MAX_CMD_LINE)
        return (uint32_t)E_INVALIDARG;
    for (i = 0; i < length; i++)
        restart_command_line[i] = commandLine[i];
    restart_command_line[length] = 0;
    restart_flags = flags;
    restart_registered = 1;
    return S_OK;
}

int32_t GetApplicationRestartSettings(void *process, uint16_t *commandLine, uint32_t *size, uint32_t *flags)
{
    uint32_t needed = 1;
    (void)process;
    if (!restart_registered)
        return HRESULT_ERROR_NOT_FOUND;
    while (restart_command_line[needed - 1])
        needed++;
    if (commandLine && *size < needed) {
        *size = needed;
        return HRESULT_ERROR_INSUFFICIENT_BUFFER;
    }
    *size = needed;
    *flags = restart_flags;
    if (commandLine)
        memcpy(commandLine, restart_command_line, needed * sizeof(uint16_t));
    return S_OK;
}
