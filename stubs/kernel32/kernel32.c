/* Stand-in for kernel32's console calls that ServerService makes to send Ctrl-C to its program.
 * Mono maps kernel32.dll to the runtime itself, so this library is loaded with LD_PRELOAD and its
 * functions answer those DllImports. Ctrl-C to an attached console becomes SIGINT to that
 * process. Built by setup.sh. */
#include <signal.h>
#include <sys/types.h>

static pid_t attached;

int AttachConsole(unsigned int process_id)
{
    if (kill((pid_t)process_id, 0) != 0) return 0;
    attached = (pid_t)process_id;
    return 1;
}

int FreeConsole(void)
{
    attached = 0;
    return 1;
}

int SetConsoleCtrlHandler(void *handler_routine, int add)
{
    return 1;
}

/* CTRL_C_EVENT is 0; group 0 is every process of the attached console, here its one process. */
int GenerateConsoleCtrlEvent(unsigned int ctrl_event, unsigned int process_group_id)
{
    if (attached == 0 || ctrl_event != 0) return 0;
    return kill(attached, SIGINT) == 0;
}
