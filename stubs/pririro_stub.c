/*
 * Stand-in for the printer, its port drivers, kernel32.dll and usbapi.dll, for machines without
 * them. Under Mono, Pririro.dll.config maps both DLLs to this library (libpririro_stub.so).
 *
 * A port is a pair of files in the folder named by PRIRIRO_PORTAS (the current folder when
 * unset). Its name is the one given to CreateFile without a leading \\.\ and a trailing ':'
 * (COM1, PririroLPT1); usbapi's calls use the port USB. A port opens only while <port>.status
 * exists, and answers an ENQ only while it exists; that file holds the printer's status as a
 * decimal number, read afresh at each query.
 * Every byte written to the port is appended to <port>.prn.
 */
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    char nome[256];
    int enq; /* an ENQ (05) was written and its status byte is not read yet */
} Porta;

static Porta usb = { "USB", 0 };

/* The port's status, or -1 when its .status file is missing. */
static long status(const Porta *porta)
{
    char arquivo[PATH_MAX];
    const char *pasta = getenv("PRIRIRO_PORTAS");
    long valor = -1;
    FILE *f;
    snprintf(arquivo, sizeof arquivo, "%s/%s.status", pasta ? pasta : ".", porta->nome);
    f = fopen(arquivo, "r");
    if (f == NULL)
        return -1;
    if (fscanf(f, "%ld", &valor) != 1)
        valor = 0;
    fclose(f);
    return valor;
}

static int escrever(Porta *porta, const unsigned char *dados, int n, int *escritos)
{
    char arquivo[PATH_MAX];
    const char *pasta = getenv("PRIRIRO_PORTAS");
    FILE *f;
    *escritos = 0;
    snprintf(arquivo, sizeof arquivo, "%s/%s.prn", pasta ? pasta : ".", porta->nome);
    f = fopen(arquivo, "ab");
    if (f == NULL)
        return 0;
    *escritos = (int)fwrite(dados, 1, n, f);
    fclose(f);
    if (memchr(dados, 0x05, n) != NULL)
        porta->enq = 1;
    return 1;
}

/* The status's low byte once after an ENQ; 0 bytes (a timeout) otherwise, or when the printer
 * was turned off (its .status file removed) after the port opened. */
static int ler(Porta *porta, unsigned char *dados, int n, int *lidos)
{
    long valor = status(porta);
    *lidos = 0;
    if (porta->enq && n > 0 && valor >= 0) {
        dados[0] = (unsigned char)valor;
        *lidos = 1;
        porta->enq = 0;
    }
    return 1;
}

/* kernel32.dll: BOOL is int, HANDLE a pointer to the Porta, INVALID_HANDLE_VALUE is -1. */
void *CreateFile(const char *nome, int acesso, int compartilhamento, void *seguranca, int criacao, int flags, void *modelo)
{
    Porta *porta = calloc(1, sizeof(Porta));
    size_t n;
    if (strncmp(nome, "\\\\.\\", 4) == 0)
        nome += 4;
    strncpy(porta->nome, nome, sizeof porta->nome - 1);
    n = strlen(porta->nome);
    if (n > 0 && porta->nome[n - 1] == ':')
        porta->nome[n - 1] = '\0';
    if (status(porta) < 0) {
        free(porta);
        return (void *)-1;
    }
    return porta;
}

int CloseHandle(void *porta) { free(porta); return 1; }
int ReadFile(void *porta, unsigned char *dados, int n, int *lidos, void *overlapped) { return ler(porta, dados, n, lidos); }
int WriteFile(void *porta, const unsigned char *dados, int n, int *escritos, void *overlapped) { return escrever(porta, dados, n, escritos); }
int GetCommState(void *porta, void *dcb) { return 1; }
int SetCommState(void *porta, void *dcb) { return 1; }
int SetCommTimeouts(void *porta, void *timeouts) { return 1; }
int PurgeComm(void *porta, int flags) { return 1; }

/* The parallel driver: 1450000 (drawer) and 1450004 (status) give the status, little-endian. */
int DeviceIoControl(void *porta, int codigo, void *entrada, int tamanhoEntrada, unsigned char *saida, int tamanhoSaida, int *lidos, void *overlapped)
{
    long valor = status(porta);
    int i = 0;
    if (codigo == 1450000 || codigo == 1450004)
        for (i = 0; i < tamanhoSaida && i < 4; i++)
            saida[i] = (unsigned char)(valor >> (8 * i));
    *lidos = i;
    return 1;
}

/* usbapi.dll */
int OpenUSB(void) { return status(&usb) >= 0; }
int CloseUSB(void) { return 1; }
int WriteUSB(const unsigned char *dados, int n, int *escritos) { return escrever(&usb, dados, n, escritos); }
int ReadUSB(unsigned char *dados, int n, int *lidos, int timeout) { return ler(&usb, dados, n, lidos); }
unsigned int GetUSBInterfaceStatus(void) { return (unsigned int)status(&usb); }
void ResetUSBBuffer(void) { usb.enq = 0; }
