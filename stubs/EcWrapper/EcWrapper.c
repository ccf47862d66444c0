/*
 * Stand-in for the native EtherCAT master library "EcWrapper" that 041_EcWrapperDotNet calls
 * through DllImport. It is not the real master: it holds a small simulated bus (three slaves with
 * their register space, a CoE object dictionary and the files they got by FoE) behind one remote
 * master, and exports only the entry points that the slave test application (055) reaches:
 * connect, register a client, scan the bus, change master and slave states, read and write slave
 * registers, mailbox transfer objects, the CoE object dictionary (object list, object and entry
 * descriptions) and SDO upload and download, FoE file upload and download, and the notification
 * helpers; and besides these the red process images, the diagnosis image size and a slave's profile
 * channel info, which the wrapper's tests reach.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

#define EXPORT __attribute__((visibility("default")))

/* result codes, as the managed ECError enum numbers them */
#define EC_NOERROR      0u
#define EC_ERROR        0x98110000u
#define EC_INVALIDSIZE  (EC_ERROR + 0x05)
#define EC_NOTREADY     (EC_ERROR + 0x07)
#define EC_NOMEMORY     (EC_ERROR + 0x0a)
#define EC_INVALIDPARM  (EC_ERROR + 0x0b)
#define EC_NOTFOUND     (EC_ERROR + 0x0c)
#define EC_TIMEOUT      (EC_ERROR + 0x10)
#define EC_SDO_READONLY (EC_ERROR + 0x49)
#define EC_SDO_INDEX    (EC_ERROR + 0x4a)
#define EC_SDO_LENGTH   (EC_ERROR + 0x50)
#define EC_SDO_SUBINDEX (EC_ERROR + 0x53)
#define EC_FOE_NOTFOUND (EC_ERROR + 0x61)
#define EC_FOE_DISKFULL (EC_ERROR + 0x63)
#define EC_SLAVE_NOT_PRESENT (EC_ERROR + 0x10e)

#define API_VERSION     0x69244CD7u     /* ECWRAPPER_API_VERSION of the managed wrapper */
#define INVALID_SLAVE_ID 0xFFFFFFFFu

/* notification codes and types */
#define NOTIFY_STATECHANGED 0x0001u
#define NOTIFY_SB_STATUS    0x0003u
#define NTYPE_INFO          0x0002u
#define NTYPE_BUSSCAN       0x0004u

/* ESC registers */
#define REG_SPACE        0x1000
#define REG_STATION_ADDR 0x0010
#define REG_ALIAS_ADDR   0x0012
#define REG_AL_CONTROL   0x0120
#define REG_AL_STATUS    0x0130
#define REG_AL_STATUSCODE 0x0134

#define ST_INIT 1
#define ST_PREOP 2
#define ST_BOOT 3
#define ST_SAFEOP 4
#define ST_OP 8

/* CoE: object codes, data types, entry access bits, the complete access flag and the OD list of all objects */
#define OBJ_VAR    7
#define OBJ_RECORD 9
#define DT_UNSIGNED8     0x0005
#define DT_UNSIGNED32    0x0007
#define DT_VISIBLESTRING 0x0009
#define DT_IDENTITY      0x0023
#define ACC_RO 0x07             /* readable in PREOP, SAFEOP and OP */
#define ACC_RW 0x3F             /* readable and writable in PREOP, SAFEOP and OP */
#define ACC_W  0x38
#define MBX_COMPLETE_ACCESS 1u
#define ODLIST_ALL     1

typedef uint32_t (*notify_fn)(uint32_t dwCode, void *pParms);

typedef struct { uint32_t dwResultCode; uint32_t dwSlaveCount; } SB_STATUS;
typedef struct { uint32_t oldState; uint32_t newState; } STATECHANGE;
typedef struct { void *pCallerData; notify_fn pfnNotify; } REGISTERPARMS;
typedef struct { uint32_t dwClntId; uint8_t *pbyPDIn; uint32_t dwPDInSize; uint8_t *pbyPDOut; uint32_t dwPDOutSize; } REGISTERRESULTS;
typedef struct { char Data[512]; } STRING_HLP;
/* what the notification callback gets as its parameter pointer */
typedef struct { void *pCallerData; void *pbyInBuf; uint32_t dwInBufSize; } NOTIFYPARMS;

typedef struct {
    uint32_t dwScanBusStatus;
    uint32_t dwVendorId, dwProductCode, dwRevisionNumber, dwSerialNumber;
    uint16_t wPortState;
    int32_t  bDcSupport, bDc64Support;
    uint16_t wAliasAddress, wPhysAddress;
    uint32_t dwPdOffsIn, dwPdSizeIn, dwPdOffsOut, dwPdSizeOut;
    uint32_t dwPdOffsIn2, dwPdSizeIn2, dwPdOffsOut2, dwPdSizeOut2;
    uint32_t dwPdOffsIn3, dwPdSizeIn3, dwPdOffsOut3, dwPdSizeOut3;
    uint32_t dwPdOffsIn4, dwPdSizeIn4, dwPdOffsOut4, dwPdSizeOut4;
    uint16_t wCfgPhyAddress;
    char     abyDeviceName[80];
    int32_t  bIsMailboxSlave;
    uint32_t dwMbxOutSize, dwMbxInSize, dwMbxOutSize2, dwMbxInSize2;
    uint32_t dwErrorCode, dwSBErrorCode;
    uint8_t  byPortDescriptor, byESCType;
    uint16_t wSupportedMbxProtocols, wAlStatusValue, wAlStatusCode;
    int32_t  bIsOptional, bIsPresent;
    uint16_t wNumProcessVarsInp, wNumProcessVarsOutp;
    uint32_t dwSlaveId;
    int32_t  bIsHCGroupPresent;
    uint32_t aPortSlaveIds[4];
    uint32_t dwSystemTimeDifference;
} GET_SLAVE_INFO;

/* object and entry descriptions as 041 marshals them (its EC_T_BOOL fields are 4 bytes) */
typedef struct {
    uint16_t wObIndex, wDataType;
    uint8_t  byObjCode, byObjCategory, byMaxNumSubIndex;
    char     achObName[255];
} COE_OBDESC;

typedef struct {
    uint16_t wObIndex;
    uint8_t  byObSubIndex, byValueInfo;
    uint16_t wDataType, wBitLen;
    uint8_t  byObAccess;
    int32_t  bRxPdoMapping, bTxPdoMapping, bObCanBeUsedForBackup, bObCanBeUsedForSettings;
    uint16_t wUnitType;
    char     achObName[255];
} COE_ENTRYDESC;

/* a mailbox transfer object, laid out as 041's SDN_EC_T_MBXTFER followed by SDN_EC_T_MBXTFER_DESC (its data buffer) */
typedef struct {
    uint32_t eMbxTferType, dwDataLen, eTferStatus, dwErrorCode, dwTferId;
    uint32_t dwMaxDataLen;
    uint8_t *pbyMbxTferDescData;
} MBXTFER;

/* one entry of a slave's object dictionary; its value is held in little-endian bytes */
typedef struct {
    const char *szName;
    uint16_t wDataType, wBitLen;
    uint8_t  byAccess;
    uint8_t  abyValue[80];
} COE_ENTRY;

#define NUM_OBJECTS  4
#define MAX_SUBINDEX 4
typedef struct {
    uint16_t wIndex, wDataType;
    uint8_t  byObjCode, byCategory, byMaxSubIndex;
    const char *szName;
    COE_ENTRY aEntry[MAX_SUBINDEX + 1];
} COE_OBJECT;

/* a file that a slave got by FoE */
#define MAX_FILES 8
typedef struct { char szName[64]; uint8_t *pbyData; uint32_t dwLen; } FOE_FILE;

/* one device on the simulated bus; the configured station address is the one the master assigns */
typedef struct {
    const char *szName;
    uint32_t dwVendorId, dwProductCode, dwRevision, dwSerial;
    uint16_t wCfgAddress;
    uint32_t dwPdInBits, dwPdOutBits, dwMbxSize, dwDeviceType;
    uint8_t  abyReg[REG_SPACE];
    COE_OBJECT aObjects[NUM_OBJECTS];
    FOE_FILE aFiles[MAX_FILES];
} SLAVE;

#define NUM_SLAVES 3
static SLAVE s_aSlaves[NUM_SLAVES] = {
    { "Coupler",          0x0000ABCD, 0x00001000, 0x00010000, 0x00000101, 1001,  0,  0,   0, 0x00000000 },
    { "Digital IO 8/8",   0x0000ABCD, 0x00002008, 0x00010001, 0x00000202, 1002,  8,  8,   0, 0x00030191 },
    { "Servo drive",      0x0000ABCD, 0x00003001, 0x00020000, 0x00000303, 1003, 48, 48, 128, 0x00020192 },
};

#define MAX_CLIENTS 8
static pthread_mutex_t s_oLock = PTHREAD_MUTEX_INITIALIZER;
static notify_fn s_apfnClients[MAX_CLIENTS];
static uint32_t s_dwMasterState = ST_INIT;
static SB_STATUS s_oScanStatus = { EC_NOTREADY, 0 };
static int s_bConnected = 0;
static uint8_t s_abyPdIn[64];
static uint8_t s_abyPdOut[64];
static uint8_t s_abyRedPdIn[64];
static uint8_t s_abyRedPdOut[64];
#define DIAG_IMAGE_SIZE 0x400

static uint16_t reg16(const SLAVE *p, uint16_t off) { return (uint16_t)(p->abyReg[off] | (p->abyReg[off + 1] << 8)); }
static void setreg16(SLAVE *p, uint16_t off, uint16_t v) { p->abyReg[off] = (uint8_t)v; p->abyReg[off + 1] = (uint8_t)(v >> 8); }

/* a slave answers by station address only once the scan has given it one */
static SLAVE *find_slave(int bFixed, uint16_t wAddr)
{
    int i;
    if (!bFixed) {
        uint16_t idx = (uint16_t)(0 - wAddr);
        return (idx < NUM_SLAVES) ? &s_aSlaves[idx] : NULL;
    }
    for (i = 0; i < NUM_SLAVES; i++)
        if (wAddr != 0 && reg16(&s_aSlaves[i], REG_STATION_ADDR) == wAddr) return &s_aSlaves[i];
    return NULL;
}

static SLAVE *slave_by_id(uint32_t dwSlaveId)
{
    if (dwSlaveId >= NUM_SLAVES) return NULL;
    return find_slave(1, s_aSlaves[dwSlaveId].wCfgAddress);
}

/* the slave takes a requested state at once; an unknown state is refused with AL status code 0x12 */
static void request_state(SLAVE *p, uint16_t wState)
{
    setreg16(p, REG_AL_CONTROL, wState);
    switch (wState & 0x0F) {
    case ST_INIT: case ST_PREOP: case ST_BOOT: case ST_SAFEOP: case ST_OP:
        setreg16(p, REG_AL_STATUS, wState & 0x0F);
        setreg16(p, REG_AL_STATUSCODE, 0);
        break;
    default:
        setreg16(p, REG_AL_STATUS, (uint16_t)((reg16(p, REG_AL_STATUS) & 0x0F) | 0x10));
        setreg16(p, REG_AL_STATUSCODE, 0x0012);
        break;
    }
}

static void notify_all(uint32_t dwCode, void *pData, uint32_t dwSize)
{
    notify_fn apfn[MAX_CLIENTS];
    NOTIFYPARMS oParms = { NULL, pData, dwSize };
    int i;
    pthread_mutex_lock(&s_oLock);
    memcpy(apfn, s_apfnClients, sizeof(apfn));
    pthread_mutex_unlock(&s_oLock);
    for (i = 0; i < MAX_CLIENTS; i++)
        if (apfn[i]) apfn[i](dwCode, &oParms);
}

/* library and connection */
EXPORT uint32_t ecwGetApiVer(void) { return API_VERSION; }
EXPORT void ecwSetInstallDir(const char *installDir) { (void)installDir; }
EXPORT void ecwEnableTranslation(uint32_t id, void *pf, void *ctx) { (void)id; (void)pf; (void)ctx; }
EXPORT uint32_t ecwGetMasterByID(uint32_t id) { return id; }

EXPORT uint32_t ecwGetDefaultValue(uint32_t defVal)
{
    switch (defVal) {
    case 0: return 0x01000000;          /* version */
    case 1: return 0x5E0C0000 | 0x0100; /* signature the master parameters carry */
    case 2: return INVALID_SLAVE_ID;
    case 3: return 0x10000;             /* master pseudo slave */
    case 4: return 1;                   /* one master instance */
    case 5: return 0x10001;
    case 6: return 0x10002;
    case 7: return 0x10003;
    case 8: return 0x8000;
    default: return 0;
    }
}

EXPORT uint32_t ecwInit(uint32_t dwMasterID, int32_t fRasClient, int32_t fMbxGateway, int32_t fTls, uint32_t *pdwInternalID)
{
    (void)fRasClient; (void)fMbxGateway; (void)fTls;
    if (dwMasterID != 0) return EC_INVALIDPARM;
    *pdwInternalID = dwMasterID;
    return EC_NOERROR;
}
EXPORT void ecwDone(uint32_t id) { (void)id; }
EXPORT uint32_t ecwRasClntInit(uint32_t id, void *pParms, int32_t bTrace) { (void)id; (void)pParms; (void)bTrace; return EC_NOERROR; }
EXPORT uint32_t ecwRasClntAddConnection(uint32_t id, void *pConDesc) { (void)id; (void)pConDesc; s_bConnected = 1; return EC_NOERROR; }
EXPORT uint32_t ecwRasClntRemoveConnection(uint32_t id, uint32_t to) { (void)id; (void)to; s_bConnected = 0; return EC_NOERROR; }
EXPORT uint32_t ecwRasClntClose(uint32_t id, uint32_t to) { (void)id; (void)to; return EC_NOERROR; }

EXPORT uint32_t ecwGetText2(uint32_t dwTextId, STRING_HLP *pData)
{
    const char *sz;
    switch (dwTextId) {
    case EC_NOERROR:     sz = "No error"; break;
    case EC_ERROR:       sz = "Unspecific error"; break;
    case EC_INVALIDSIZE: sz = "Invalid size"; break;
    case EC_NOTREADY:    sz = "Not ready"; break;
    case EC_INVALIDPARM: sz = "Invalid parameter"; break;
    case EC_NOTFOUND:    sz = "Not found"; break;
    case EC_TIMEOUT:     sz = "Timeout"; break;
    case EC_NOMEMORY:    sz = "Out of memory"; break;
    case EC_SDO_READONLY: sz = "SDO abort: attempt to write a read only object"; break;
    case EC_SDO_INDEX:   sz = "SDO abort: object does not exist in the object dictionary"; break;
    case EC_SDO_LENGTH:  sz = "SDO abort: length of service parameter does not match"; break;
    case EC_SDO_SUBINDEX: sz = "SDO abort: subindex does not exist"; break;
    case EC_FOE_NOTFOUND: sz = "FoE: file not found"; break;
    case EC_FOE_DISKFULL: sz = "FoE: disk full"; break;
    case EC_SLAVE_NOT_PRESENT: sz = "Slave not present"; break;
    default: return EC_NOTFOUND;
    }
    snprintf(pData->Data, sizeof(pData->Data), "%s", sz);
    return EC_NOERROR;
}

/* clients and notifications */
EXPORT uint32_t ecwRegisterClient2(uint32_t id, REGISTERPARMS *pParms, REGISTERRESULTS *pRes)
{
    int i;
    (void)id;
    if (!s_bConnected) return EC_NOTREADY;
    pthread_mutex_lock(&s_oLock);
    for (i = 0; i < MAX_CLIENTS && s_apfnClients[i]; i++) ;
    if (i < MAX_CLIENTS) s_apfnClients[i] = pParms->pfnNotify;
    pthread_mutex_unlock(&s_oLock);
    if (i == MAX_CLIENTS) return EC_INVALIDSIZE;
    pRes->dwClntId = (uint32_t)i + 1;
    pRes->pbyPDIn = s_abyPdIn;
    pRes->dwPDInSize = sizeof(s_abyPdIn);
    pRes->pbyPDOut = s_abyPdOut;
    pRes->dwPDOutSize = sizeof(s_abyPdOut);
    return EC_NOERROR;
}

EXPORT uint32_t ecwUnregisterClient2(uint32_t id, uint32_t dwClntId)
{
    (void)id;
    if (dwClntId == 0 || dwClntId > MAX_CLIENTS) return EC_INVALIDPARM;
    pthread_mutex_lock(&s_oLock);
    s_apfnClients[dwClntId - 1] = NULL;
    pthread_mutex_unlock(&s_oLock);
    return EC_NOERROR;
}

EXPORT uint32_t ecwGetNotificationData(uint32_t dwCode, uint32_t dwCodeType, NOTIFYPARMS *pIn, void **ppOut, uint32_t *pdwSize)
{
    (void)dwCode; (void)dwCodeType;
    if (!pIn) return EC_INVALIDPARM;
    *ppOut = pIn->pbyInBuf;
    *pdwSize = pIn->dwInBufSize;
    return EC_NOERROR;
}
EXPORT uint32_t ecwParseNotificationType(uint32_t dwCode) { return dwCode == NOTIFY_SB_STATUS ? NTYPE_BUSSCAN : NTYPE_INFO; }
/* the simulated master sends no error text with its notifications */
EXPORT uint32_t ecwParseNotificationErrMsg(uint32_t id, uint32_t dwCode, void *pIn, void **ppOut) { (void)id; (void)dwCode; (void)pIn; *ppOut = NULL; return EC_NOTFOUND; }
EXPORT void *ecwIntPtrAdd(uint8_t *pData, uint32_t dwOffset) { return pData + dwOffset; }

/* master */
EXPORT uint32_t ecwGetNumConfiguredSlaves(uint32_t id) { (void)id; return NUM_SLAVES; }
EXPORT uint32_t ecwGetMasterState(uint32_t id) { (void)id; return s_dwMasterState; }
EXPORT uint8_t *ecwGetMasterRedProcessImageInputPtr(uint32_t id) { (void)id; return s_abyRedPdIn; }
EXPORT uint8_t *ecwGetMasterRedProcessImageOutputPtr(uint32_t id) { (void)id; return s_abyRedPdOut; }
EXPORT uint32_t ecwGetDiagnosisImageSize(uint32_t id) { (void)id; return DIAG_IMAGE_SIZE; }

EXPORT uint32_t ecwSetMasterState(uint32_t id, uint32_t dwTimeout, uint32_t eReqState)
{
    STATECHANGE oChange;
    int i;
    (void)id; (void)dwTimeout;
    if (eReqState != ST_INIT && eReqState != ST_PREOP && eReqState != ST_SAFEOP && eReqState != ST_OP)
        return EC_INVALIDPARM;
    pthread_mutex_lock(&s_oLock);
    if (s_oScanStatus.dwResultCode != EC_NOERROR) {
        pthread_mutex_unlock(&s_oLock);
        return EC_NOTREADY;
    }
    for (i = 0; i < NUM_SLAVES; i++) request_state(&s_aSlaves[i], (uint16_t)eReqState);
    oChange.oldState = s_dwMasterState;
    oChange.newState = eReqState;
    s_dwMasterState = eReqState;
    pthread_mutex_unlock(&s_oLock);
    notify_all(NOTIFY_STATECHANGED, &oChange, sizeof(oChange));
    return EC_NOERROR;
}

/* bus scan: every device on the bus gets its configured station address and starts in INIT */
EXPORT uint32_t ecwRestartScanBus(uint32_t id, uint32_t dwTimeout, int32_t bReadRevisionNo, int32_t bReadSerialNo)
{
    SB_STATUS oStatus;
    int i;
    (void)id; (void)dwTimeout; (void)bReadRevisionNo; (void)bReadSerialNo;
    pthread_mutex_lock(&s_oLock);
    for (i = 0; i < NUM_SLAVES; i++) {
        setreg16(&s_aSlaves[i], REG_STATION_ADDR, s_aSlaves[i].wCfgAddress);
        if (reg16(&s_aSlaves[i], REG_AL_STATUS) == 0) request_state(&s_aSlaves[i], ST_INIT);
    }
    s_oScanStatus.dwResultCode = EC_NOERROR;
    s_oScanStatus.dwSlaveCount = NUM_SLAVES;
    oStatus = s_oScanStatus;
    pthread_mutex_unlock(&s_oLock);
    notify_all(NOTIFY_SB_STATUS, &oStatus, sizeof(oStatus));
    return EC_NOERROR;
}

EXPORT uint32_t ecwGetScanBusStatus(uint32_t id, SB_STATUS *pStatus) { (void)id; *pStatus = s_oScanStatus; return EC_NOERROR; }

/* slaves */
EXPORT uint32_t ecwGetSlaveId(uint32_t id, uint16_t wStationAddress)
{
    int i;
    (void)id;
    for (i = 0; i < NUM_SLAVES; i++)
        if (s_aSlaves[i].wCfgAddress == wStationAddress) return (uint32_t)i;
    return INVALID_SLAVE_ID;
}

EXPORT uint32_t ecwGetSlaveFixedAddr(uint32_t id, uint32_t dwSlaveId, uint16_t *pwFixedAddr)
{
    (void)id;
    if (dwSlaveId >= NUM_SLAVES) return EC_NOTFOUND;
    *pwFixedAddr = s_aSlaves[dwSlaveId].wCfgAddress;
    return EC_NOERROR;
}

EXPORT uint32_t ecwGetSlaveInfo(uint32_t id, int32_t bFixedAddressing, uint16_t wSlaveAddress, GET_SLAVE_INFO *pInfo)
{
    SLAVE *p;
    uint32_t dwOffsIn = 0, dwOffsOut = 0;
    int i;
    (void)id;
    pthread_mutex_lock(&s_oLock);
    p = find_slave(bFixedAddressing, wSlaveAddress);
    if (!p || reg16(p, REG_STATION_ADDR) == 0) {
        pthread_mutex_unlock(&s_oLock);
        return EC_NOTFOUND;
    }
    memset(pInfo, 0, sizeof(*pInfo));
    for (i = 0; &s_aSlaves[i] != p; i++) {
        dwOffsIn += s_aSlaves[i].dwPdInBits;
        dwOffsOut += s_aSlaves[i].dwPdOutBits;
    }
    pInfo->dwScanBusStatus = EC_NOERROR;
    pInfo->dwVendorId = p->dwVendorId;
    pInfo->dwProductCode = p->dwProductCode;
    pInfo->dwRevisionNumber = p->dwRevision;
    pInfo->dwSerialNumber = p->dwSerial;
    pInfo->wAliasAddress = reg16(p, REG_ALIAS_ADDR);
    pInfo->wPhysAddress = reg16(p, REG_STATION_ADDR);
    pInfo->wCfgPhyAddress = p->wCfgAddress;
    pInfo->dwPdOffsIn = dwOffsIn;
    pInfo->dwPdSizeIn = p->dwPdInBits;
    pInfo->dwPdOffsOut = dwOffsOut;
    pInfo->dwPdSizeOut = p->dwPdOutBits;
    snprintf(pInfo->abyDeviceName, sizeof(pInfo->abyDeviceName), "%s", p->szName);
    pInfo->bIsMailboxSlave = p->dwMbxSize != 0;
    pInfo->dwMbxOutSize = p->dwMbxSize;
    pInfo->dwMbxInSize = p->dwMbxSize;
    pInfo->wAlStatusValue = reg16(p, REG_AL_STATUS);
    pInfo->wAlStatusCode = reg16(p, REG_AL_STATUSCODE);
    pInfo->bIsPresent = 1;
    pInfo->dwSlaveId = (uint32_t)i;
    pthread_mutex_unlock(&s_oLock);
    return EC_NOERROR;
}

EXPORT uint32_t ecwGetSlaveState(uint32_t id, uint32_t dwSlaveId, uint16_t *pwCurr, uint16_t *pwReq)
{
    SLAVE *p;
    (void)id;
    pthread_mutex_lock(&s_oLock);
    p = slave_by_id(dwSlaveId);
    if (p) {
        *pwCurr = reg16(p, REG_AL_STATUS) & 0x0F;
        *pwReq = reg16(p, REG_AL_CONTROL) & 0x0F;
    }
    pthread_mutex_unlock(&s_oLock);
    return p ? EC_NOERROR : EC_NOTFOUND;
}

EXPORT uint32_t ecwSetSlaveState(uint32_t id, uint32_t dwSlaveId, uint16_t wDeviceState, uint32_t dwTimeout)
{
    SLAVE *p;
    uint32_t dwRes;
    (void)id; (void)dwTimeout;
    pthread_mutex_lock(&s_oLock);
    p = slave_by_id(dwSlaveId);
    if (!p) dwRes = EC_NOTFOUND;
    else {
        request_state(p, wDeviceState);
        dwRes = (reg16(p, REG_AL_STATUS) & 0x10) ? EC_INVALIDPARM : EC_NOERROR;
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

/* register access; writing AL control is a state request, as on the real controller */
static uint32_t reg_access(int bWrite, int32_t bFixed, uint16_t wAddr, uint16_t wOffset, uint8_t *pbyData, uint16_t wLen)
{
    SLAVE *p;
    uint32_t dwRes = EC_NOERROR;
    if ((uint32_t)wOffset + wLen > REG_SPACE) return EC_INVALIDSIZE;
    pthread_mutex_lock(&s_oLock);
    p = find_slave(bFixed, wAddr);
    if (!p) dwRes = EC_NOTFOUND;
    else if (!bWrite) memcpy(pbyData, &p->abyReg[wOffset], wLen);
    else {
        memcpy(&p->abyReg[wOffset], pbyData, wLen);
        if (wOffset <= REG_AL_CONTROL && wOffset + wLen > REG_AL_CONTROL)
            request_state(p, reg16(p, REG_AL_CONTROL));
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

EXPORT uint32_t ecwReadSlaveRegister(uint32_t id, int32_t bFixed, uint16_t wAddr, uint16_t wOffset, uint8_t *pbyData, uint16_t wLen, uint32_t dwTimeout)
{
    (void)id; (void)dwTimeout;
    return reg_access(0, bFixed, wAddr, wOffset, pbyData, wLen);
}

EXPORT uint32_t ecwWriteSlaveRegister(uint32_t id, int32_t bFixed, uint16_t wAddr, uint16_t wOffset, uint8_t *pbyData, uint16_t wLen, uint32_t dwTimeout)
{
    (void)id; (void)dwTimeout;
    return reg_access(1, bFixed, wAddr, wOffset, pbyData, wLen);
}

/* mailbox: the object dictionary of a slave, filled from its identity the first time a mailbox call reaches it */
static void set_entry(COE_ENTRY *pEntry, const char *szName, uint16_t wDataType, uint16_t wBitLen, uint8_t byAccess, uint32_t dwValue)
{
    int i;
    pEntry->szName = szName;
    pEntry->wDataType = wDataType;
    pEntry->wBitLen = wBitLen;
    pEntry->byAccess = byAccess;
    for (i = 0; i < 4; i++) pEntry->abyValue[i] = (uint8_t)(dwValue >> (8 * i));
}

static void build_od(SLAVE *p)
{
    COE_OBJECT *pObj = p->aObjects;
    uint16_t wNameLen = (uint16_t)strlen(p->szName);
    if (pObj[0].wIndex != 0) return;
    pObj[0] = (COE_OBJECT){ 0x1000, DT_UNSIGNED32, OBJ_VAR, 0, 0, "Device type" };
    set_entry(&pObj[0].aEntry[0], "Device type", DT_UNSIGNED32, 32, ACC_RO, p->dwDeviceType);
    pObj[1] = (COE_OBJECT){ 0x1008, DT_VISIBLESTRING, OBJ_VAR, 1, 0, "Device name" };
    set_entry(&pObj[1].aEntry[0], "Device name", DT_VISIBLESTRING, (uint16_t)(8 * wNameLen), ACC_RO, 0);
    memcpy(pObj[1].aEntry[0].abyValue, p->szName, wNameLen);
    pObj[2] = (COE_OBJECT){ 0x1018, DT_IDENTITY, OBJ_RECORD, 0, 4, "Identity" };
    set_entry(&pObj[2].aEntry[0], "Number of entries", DT_UNSIGNED8, 8, ACC_RO, 4);
    set_entry(&pObj[2].aEntry[1], "Vendor ID", DT_UNSIGNED32, 32, ACC_RO, p->dwVendorId);
    set_entry(&pObj[2].aEntry[2], "Product code", DT_UNSIGNED32, 32, ACC_RO, p->dwProductCode);
    set_entry(&pObj[2].aEntry[3], "Revision number", DT_UNSIGNED32, 32, ACC_RO, p->dwRevision);
    set_entry(&pObj[2].aEntry[4], "Serial number", DT_UNSIGNED32, 32, ACC_RO, p->dwSerial);
    pObj[3] = (COE_OBJECT){ 0x2000, DT_UNSIGNED32, OBJ_VAR, 1, 0, "User value" };
    set_entry(&pObj[3].aEntry[0], "User value", DT_UNSIGNED32, 32, ACC_RW, 0);
}

/* the slave a mailbox call goes to: refused while no master is connected or when it is not on the bus */
static uint32_t mbx_slave(uint32_t dwSlaveId, SLAVE **pp)
{
    if (!s_bConnected) return EC_NOTREADY;
    *pp = slave_by_id(dwSlaveId);
    if (!*pp) return EC_SLAVE_NOT_PRESENT;
    build_od(*pp);
    return EC_NOERROR;
}

static uint32_t find_object(uint32_t dwSlaveId, uint16_t wIndex, uint8_t bySubIndex, COE_OBJECT **ppObj)
{
    SLAVE *p;
    uint32_t dwRes = mbx_slave(dwSlaveId, &p);
    int i;
    if (dwRes != EC_NOERROR) return dwRes;
    for (i = 0; i < NUM_OBJECTS && p->aObjects[i].wIndex != wIndex; i++) ;
    if (i == NUM_OBJECTS) return EC_SDO_INDEX;
    *ppObj = &p->aObjects[i];
    return bySubIndex > (*ppObj)->byMaxSubIndex ? EC_SDO_SUBINDEX : EC_NOERROR;
}

/* bytes an entry takes in an SDO; under complete access subindex 0 of a record is padded to 16 bits */
static uint32_t entry_size(const COE_OBJECT *pObj, int nSubIndex, int nLast)
{
    return (nSubIndex == 0 && nLast > 0) ? 2 : (pObj->aEntry[nSubIndex].wBitLen + 7u) / 8u;
}

EXPORT uint32_t ecwMbxTferCreate2(uint32_t id, uint32_t dwClntId, uint32_t dwTferId, uint32_t dwBufferSize, MBXTFER **ppMbxTfer)
{
    MBXTFER *pTfer;
    (void)id; (void)dwClntId;
    if (!s_bConnected) return EC_NOTREADY;
    pTfer = calloc(1, sizeof(MBXTFER) + dwBufferSize);
    if (!pTfer) return EC_NOMEMORY;
    pTfer->dwTferId = dwTferId;
    pTfer->dwMaxDataLen = dwBufferSize;
    pTfer->pbyMbxTferDescData = (uint8_t *)(pTfer + 1);
    *ppMbxTfer = pTfer;
    return EC_NOERROR;
}

EXPORT uint32_t ecwMbxTferDelete2(uint32_t id, MBXTFER *pMbxTfer) { (void)id; free(pMbxTfer); return EC_NOERROR; }

/* the list of all objects, the one list 055 asks for; other list types are refused */
EXPORT uint32_t ecwCoeGetODList(uint32_t id, uint32_t dwClntId, uint32_t dwSlaveId, uint32_t eListType, uint16_t *pwList, uint32_t dwLen, uint32_t *pdwOutLen, uint32_t dwTimeout)
{
    SLAVE *p;
    uint32_t dwRes;
    int i;
    (void)id; (void)dwClntId; (void)dwTimeout;
    pthread_mutex_lock(&s_oLock);
    dwRes = mbx_slave(dwSlaveId, &p);
    if (dwRes == EC_NOERROR && eListType != ODLIST_ALL) dwRes = EC_INVALIDPARM;
    if (dwRes == EC_NOERROR) {
        *pdwOutLen = NUM_OBJECTS;
        if (dwLen < NUM_OBJECTS) dwRes = EC_INVALIDSIZE;
        else for (i = 0; i < NUM_OBJECTS; i++) pwList[i] = p->aObjects[i].wIndex;
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

EXPORT uint32_t ecwCoeGetObjectDesc(uint32_t id, uint32_t dwClntId, uint32_t dwSlaveId, uint16_t wIndex, COE_OBDESC *pDesc, uint32_t dwTimeout)
{
    COE_OBJECT *pObj = NULL;
    uint32_t dwRes;
    (void)id; (void)dwClntId; (void)dwTimeout;
    pthread_mutex_lock(&s_oLock);
    dwRes = find_object(dwSlaveId, wIndex, 0, &pObj);
    if (dwRes == EC_NOERROR) {
        memset(pDesc, 0, sizeof(*pDesc));
        pDesc->wObIndex = wIndex;
        pDesc->wDataType = pObj->wDataType;
        pDesc->byObjCode = pObj->byObjCode;
        pDesc->byObjCategory = pObj->byCategory;
        pDesc->byMaxNumSubIndex = pObj->byMaxSubIndex;
        snprintf(pDesc->achObName, sizeof(pDesc->achObName), "%s", pObj->szName);
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

/* the description holds data type, bit length, access and name; unit, default, minimum and maximum are not given */
EXPORT uint32_t ecwCoeGetEntryDesc(uint32_t id, uint32_t dwClntId, uint32_t dwSlaveId, uint16_t wIndex, uint8_t bySubIndex, uint8_t byValueInfoType, COE_ENTRYDESC *pDesc, uint32_t dwTimeout)
{
    COE_OBJECT *pObj = NULL;
    uint32_t dwRes;
    (void)id; (void)dwClntId; (void)dwTimeout;
    pthread_mutex_lock(&s_oLock);
    dwRes = find_object(dwSlaveId, wIndex, bySubIndex, &pObj);
    if (dwRes == EC_NOERROR) {
        memset(pDesc, 0, sizeof(*pDesc));
        pDesc->wObIndex = wIndex;
        pDesc->byObSubIndex = bySubIndex;
        pDesc->byValueInfo = byValueInfoType & 0x07;
        pDesc->wDataType = pObj->aEntry[bySubIndex].wDataType;
        pDesc->wBitLen = pObj->aEntry[bySubIndex].wBitLen;
        pDesc->byObAccess = pObj->aEntry[bySubIndex].byAccess;
        snprintf(pDesc->achObName, sizeof(pDesc->achObName), "%s", pObj->aEntry[bySubIndex].szName);
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

/* SDO: one entry, or with complete access the entries from bySubIndex to the object's last */
static uint32_t sdo_access(int bWrite, uint32_t dwSlaveId, uint16_t wIndex, uint8_t bySubIndex, uint8_t *pbyData, uint32_t dwDataLen, uint32_t *pdwOutLen, uint32_t dwFlags)
{
    COE_OBJECT *pObj = NULL;
    uint32_t dwRes, dwLen = 0;
    int i, nLast = -1;
    pthread_mutex_lock(&s_oLock);
    dwRes = find_object(dwSlaveId, wIndex, bySubIndex, &pObj);
    if (dwRes == EC_NOERROR) {
        nLast = (dwFlags & MBX_COMPLETE_ACCESS) ? pObj->byMaxSubIndex : bySubIndex;
        for (i = bySubIndex; i <= nLast; i++) {
            dwLen += entry_size(pObj, i, nLast);
            if (bWrite && !(pObj->aEntry[i].byAccess & ACC_W)) dwRes = EC_SDO_READONLY;
        }
        if (dwRes == EC_NOERROR && bWrite && dwDataLen != dwLen) dwRes = EC_SDO_LENGTH;
        if (!bWrite && dwDataLen < dwLen) dwRes = EC_INVALIDSIZE;
    }
    for (i = bySubIndex; dwRes == EC_NOERROR && i <= nLast; i++) {
        uint32_t dwSize = entry_size(pObj, i, nLast);
        if (bWrite) memcpy(pObj->aEntry[i].abyValue, pbyData, dwSize);
        else memcpy(pbyData, pObj->aEntry[i].abyValue, dwSize);
        pbyData += dwSize;
    }
    if (pdwOutLen) *pdwOutLen = dwRes == EC_NOERROR ? dwLen : 0;
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

EXPORT uint32_t ecwCoeSdoDownload(uint32_t id, uint32_t dwSlaveId, uint16_t wObIndex, uint8_t byObSubIndex, uint8_t *pbyData, uint32_t dwDataLen, uint32_t dwTimeout, uint32_t dwFlags)
{
    (void)id; (void)dwTimeout;
    return sdo_access(1, dwSlaveId, wObIndex, byObSubIndex, pbyData, dwDataLen, NULL, dwFlags);
}

EXPORT uint32_t ecwCoeSdoUpload(uint32_t id, uint32_t dwSlaveId, uint16_t wObIndex, uint8_t byObSubIndex, uint8_t *pbyData, uint32_t dwDataLen, uint32_t *pdwOutDataLen, uint32_t dwTimeout, uint32_t dwFlags)
{
    (void)id; (void)dwTimeout;
    return sdo_access(0, dwSlaveId, wObIndex, byObSubIndex, pbyData, dwDataLen, pdwOutDataLen, dwFlags);
}

/* FoE: a slave keeps each file it gets under its name; the password is taken as given */
static FOE_FILE *find_file(SLAVE *p, const char *achName, size_t nNameLen)
{
    int i;
    for (i = 0; i < MAX_FILES; i++)
        if (p->aFiles[i].pbyData && strlen(p->aFiles[i].szName) == nNameLen && memcmp(p->aFiles[i].szName, achName, nNameLen) == 0)
            return &p->aFiles[i];
    return NULL;
}

EXPORT uint32_t ecwFoeFileDownload(uint32_t id, uint32_t dwSlaveId, const char *achFileName, uint32_t dwFileNameLen, const uint8_t *pbyData, uint32_t dwDataLen, uint32_t dwPassword, uint32_t dwTimeout)
{
    SLAVE *p;
    FOE_FILE *pFile;
    uint8_t *pbyCopy;
    size_t nNameLen = strnlen(achFileName, dwFileNameLen);
    uint32_t dwRes;
    int i;
    (void)id; (void)dwPassword; (void)dwTimeout;
    if (nNameLen >= sizeof(pFile->szName)) return EC_INVALIDSIZE;
    pthread_mutex_lock(&s_oLock);
    dwRes = mbx_slave(dwSlaveId, &p);
    if (dwRes == EC_NOERROR) {
        pFile = find_file(p, achFileName, nNameLen);
        for (i = 0; !pFile && i < MAX_FILES; i++)
            if (!p->aFiles[i].pbyData) pFile = &p->aFiles[i];
        if (!pFile) dwRes = EC_FOE_DISKFULL;
        else if (!(pbyCopy = malloc(dwDataLen + 1))) dwRes = EC_NOMEMORY;
        else {
            free(pFile->pbyData);
            memcpy(pbyCopy, pbyData, dwDataLen);
            pFile->pbyData = pbyCopy;
            pFile->dwLen = dwDataLen;
            memcpy(pFile->szName, achFileName, nNameLen);
            pFile->szName[nNameLen] = '\0';
        }
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

EXPORT uint32_t ecwFoeFileUpload(uint32_t id, uint32_t dwSlaveId, const char *achFileName, uint32_t dwFileNameLen, uint8_t *pbyData, uint32_t dwDataLen, uint32_t *pdwOutDataLen, uint32_t dwPassword, uint32_t dwTimeout)
{
    SLAVE *p;
    FOE_FILE *pFile;
    uint32_t dwRes;
    (void)id; (void)dwPassword; (void)dwTimeout;
    *pdwOutDataLen = 0;
    pthread_mutex_lock(&s_oLock);
    dwRes = mbx_slave(dwSlaveId, &p);
    if (dwRes == EC_NOERROR) {
        pFile = find_file(p, achFileName, strnlen(achFileName, dwFileNameLen));
        if (!pFile) dwRes = EC_FOE_NOTFOUND;
        else if (pFile->dwLen > dwDataLen) dwRes = EC_INVALIDSIZE;
        else {
            memcpy(pbyData, pFile->pbyData, pFile->dwLen);
            *pdwOutDataLen = pFile->dwLen;
        }
    }
    pthread_mutex_unlock(&s_oLock);
    return dwRes;
}

/* a slave's profile channel info: the profile of its device type and its name */
typedef struct { uint16_t wProfileNo, wAddInfo; char szDisplayName[80]; } PROFILE_CHANNEL_INFO;
EXPORT uint32_t ecwCoeProfileGetChannelInfo(uint32_t id, int32_t bStationAddress, uint16_t wSlaveAddress, uint32_t dwChannel, PROFILE_CHANNEL_INFO *pInfo)
{
    SLAVE *p;
    (void)id; (void)dwChannel;
    pthread_mutex_lock(&s_oLock);
    p = find_slave(bStationAddress, wSlaveAddress);
    if (p) {
        pInfo->wProfileNo = (uint16_t)p->dwDeviceType;
        pInfo->wAddInfo = 0;
        snprintf(pInfo->szDisplayName, sizeof(pInfo->szDisplayName), "%s", p->szName);
    }
    pthread_mutex_unlock(&s_oLock);
    return p ? EC_NOERROR : EC_NOTFOUND;
}
