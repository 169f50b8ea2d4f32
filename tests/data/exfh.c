/*
 * The test's own external file handler, loaded through @CBR_EXFH_LOAD and called by the name in
 * @CBR_EXFH_API: OPEN OUTPUT and EXTEND write, OPEN INPUT reads the file named in the call, a
 * record a line of "REC:" and the record; READ at the end answers status 10.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

static FILE *file;

uint32_t TESTEXFH(uint16_t func, unsigned char *fcd, unsigned char *keydef, unsigned char *record, unsigned char *filename)
{
    char name[1024], line[4096];
    int namelen = fcd[11] << 8 | fcd[12], reclen = fcd[38] << 8 | fcd[39];
    (void)keydef;
    fcd[0] = '0';
    fcd[1] = '0';
    switch (func) {
    case 250: case 506: case 1018: /* OPEN INPUT, OUTPUT, EXTEND */
        memcpy(name, filename, namelen);
        name[namelen] = 0;
        file = fopen(name, func == 250 ? "r" : func == 506 ? "w" : "a");
        if (!file) { fcd[0] = '3'; fcd[1] = '5'; }
        break;
    case 33018: /* CLOSE */
        fclose(file);
        break;
    case 62458: case 62714: /* WRITE */
        fprintf(file, "REC:%.*s\n", reclen, record);
        break;
    default: /* READ */
        if (!fgets(line, sizeof line, file) || strncmp(line, "REC:", 4) != 0) { fcd[0] = '1'; fcd[1] = '0'; }
        else memcpy(record, line + 4, reclen);
        break;
    }
    return 0;
}
