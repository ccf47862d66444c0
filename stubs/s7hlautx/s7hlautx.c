/* Stand-in for the native PROFINET IRT scheduling library s7hlautx.dll, which is not served.
   It lets ProfinetIRTProxy run: it checks that the planning input is XML text and answers with
   an IRT_PlanningOutput message, or a syntax error with an error XML. No real scheduling. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *s_out;
static char *s_err;

int Scheduling(const char *inBuf, int inLen, char **outBuf, int *outLen, char **errBuf, int *errLen)
{
    int i = 0;
    while (i < inLen && (inBuf[i] == ' ' || inBuf[i] == '\r' || inBuf[i] == '\n' || inBuf[i] == '\t'))
        ++i;
    if (i == inLen || inBuf[i] != '<')
    {
        s_err = malloc(128);
        *errLen = snprintf(s_err, 128, "<IRT_PlanningErrors><Error>input is not XML</Error></IRT_PlanningErrors>");
        *errBuf = s_err;
        return -1; /* SYNTAX_ERROR */
    }
    s_out = malloc(160);
    *outLen = snprintf(s_out, 160, "<IRT_PlanningOutput><Result>ALL_OK</Result><InputLength>%d</InputLength></IRT_PlanningOutput>", inLen);
    *outBuf = s_out;
    return 0; /* ALL_OK */
}

void irtp_cleanup(void)
{
    free(s_out);
    free(s_err);
    s_out = s_err = NULL;
}
