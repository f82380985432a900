// The JavaScript functions that the library (src/) calls by name through IJSRuntime, each written
// from its callers. Browser built-ins that it calls (localStorage.*, sessionStorage.*, caches.*,
// history.*, window.confirm) need nothing here.

// CultureLoader (get, set "en" when none is stored) and Home.SetCulture (set, called in process,
// so both stay synchronous). The key is the one the services read: "BlazorCulture".
window.cultureInfo = {
    get: () => window.localStorage['BlazorCulture'],
    set: (value) => window.localStorage['BlazorCulture'] = value
};

// AuthService.IsOnline, ConnectivityHelper, HelperMethods, BillingHelperMethods: bool.
window.getOnlineStatus = () => navigator.onLine;

// NetworkStatusHelper.InitializeAsync hands its reference; each change calls
// UpdateNetworkStatus(isConnected). DisposeAsync calls removeNetworkStatusListener.
let networkStatusListener = null;
window.monitorNetworkStatus = (dotNetRef) => {
    window.removeNetworkStatusListener();
    networkStatusListener = () => dotNetRef.invokeMethodAsync('UpdateNetworkStatus', navigator.onLine);
    window.addEventListener('online', networkStatusListener);
    window.addEventListener('offline', networkStatusListener);
};
window.removeNetworkStatusListener = () => {
    if (networkStatusListener) {
        window.removeEventListener('online', networkStatusListener);
        window.removeEventListener('offline', networkStatusListener);
        networkStatusListener = null;
    }
};

function base64ToBlob(base64, contentType) {
    const binary = atob(base64);
    const bytes = new Uint8Array(binary.length);
    for (let i = 0; i < binary.length; i++) bytes[i] = binary.charCodeAt(i);
    return new Blob([bytes], { type: contentType });
}

function downloadBlob(blob, fileName) {
    const url = URL.createObjectURL(blob);
    const link = document.createElement('a');
    link.href = url;
    link.download = fileName;
    document.body.appendChild(link);
    link.click();
    link.remove();
    setTimeout(() => URL.revokeObjectURL(url), 1000);
}

// FileUtil.SaveAs and AttachmentFile.DownloadPdf: a file name that carries its extension and the
// content as Base64.
window.saveAsFile = (fileName, base64) =>
    downloadBlob(base64ToBlob(base64, 'application/octet-stream'), fileName);

// ExcelExport and PrintReport: name without extension, Base64 content, content type, extension.
window.saveAs = (fileName, base64, contentType, extension) =>
    downloadBlob(base64ToBlob(base64, contentType), `${fileName}.${extension}`);

// AttachmentFile.PreviewFileClickedHandler: shows a Base64 PDF in a new tab.
window.openPdfViewerUsingBlob = (base64) =>
    window.open(URL.createObjectURL(base64ToBlob(base64, 'application/pdf')), '_blank');

// DetailsGrid "Copy2" context menu item.
window.copyToClipboard = (text) => navigator.clipboard.writeText(text);

// PosPageMin and PaymentDialogue pass an ElementReference.
window.focusElement = (element) => element?.focus();

// The billing pages pass an element id ("Barcode-line", "Keyboard", "Calculator", ...).
window.Focus = (id) => document.getElementById(id)?.focus();

// MdNumericTextBox, MdGridColumn (arrow keys move to Field_lineNumber) and
// CommonTransactionFunctions: focus the text box by id and select its text.
window.onTextFocus = (id) => {
    const element = document.getElementById(id);
    if (!element) return;
    element.focus();
    element.select?.();
};

// MdToolTip: marks the container (by id) whose tooltip runs past the window's edge.
window.IsOverflowing = (id) => {
    const container = document.getElementById(id);
    const tip = container?.querySelector('.tool-tip');
    if (!tip) return;
    const rect = tip.getBoundingClientRect();
    container.classList.toggle('overflowing', rect.bottom > window.innerHeight || rect.right > window.innerWidth);
};

// The billing pages call these every 90 ms while an arrow is held, with the list's element id.
window.ScrollTop = (id) => document.getElementById(id)?.scrollBy(0, -40);
window.ScrollDown = (id) => document.getElementById(id)?.scrollBy(0, 40);

// PosPageMin, after a line is added to the list "lines".
window.scrollContainerToBottom = (id) => {
    const element = document.getElementById(id);
    if (element) element.scrollTop = element.scrollHeight;
};

let audioContext = null;
function playTones(tones) {
    audioContext = audioContext || new AudioContext();
    let start = audioContext.currentTime;
    for (const [frequency, seconds] of tones) {
        const oscillator = audioContext.createOscillator();
        oscillator.frequency.value = frequency;
        oscillator.connect(audioContext.destination);
        oscillator.start(start);
        oscillator.stop(start + seconds);
        start += seconds;
    }
}

// PosPageMin, ReplacementPage and OfflineSync: a short beep.
window.beep = () => playTones([[880, 0.12]]);

// CommonPOSFunctions.SetApplicationError and SetAndLogError: the error sound, two falling tones.
window.ICQ = () => playTones([[660, 0.15], [440, 0.25]]);

// BillingLoading (client UI only) hands its reference; the page's unload calls HandlePageUnload.
// BillingLoading.DisposeAsync and PosPageMin.CloseShiftandLogout call DisposeUnloadListeners.
let unloadListener = null;
window.registerUnloadCallback = (dotNetRef) => {
    window.DisposeUnloadListeners();
    unloadListener = () => dotNetRef.invokeMethodAsync('HandlePageUnload');
    window.addEventListener('beforeunload', unloadListener);
};
window.DisposeUnloadListeners = () => {
    if (unloadListener) {
        window.removeEventListener('beforeunload', unloadListener);
        unloadListener = null;
    }
};

// Home stores its address; BillingLoading's checkNavigation sends a billing page that was reached
// with the browser's back or forward buttons back to that address (or the root).
window.storePreviousUrl = () => window.sessionStorage.setItem('previousUrl', window.location.href);
window.checkNavigation = () => {
    const navigation = performance.getEntriesByType('navigation')[0];
    if (navigation?.type === 'back_forward') {
        window.location.replace(window.sessionStorage.getItem('previousUrl') || '/');
    }
};

// ProductsGrid hands its reference; UpdatePageSize(pageSize) gets a size for the window's width,
// now and on each resize that changes it. DisposeAsync calls removeResizeListener.
let resizeListener = null;
window.getPageSizeBasedOnWidth = (dotNetRef) => {
    window.removeResizeListener();
    let current = 0;
    resizeListener = () => {
        const width = window.innerWidth;
        const pageSize = width <= 1000 ? 6 : width <= 1400 ? 9 : 12;
        if (pageSize !== current) {
            current = pageSize;
            dotNetRef.invokeMethodAsync('UpdatePageSize', pageSize);
        }
    };
    window.addEventListener('resize', resizeListener);
    resizeListener();
};
window.removeResizeListener = () => {
    if (resizeListener) {
        window.removeEventListener('resize', resizeListener);
        resizeListener = null;
    }
};

// MainLayout.ToggleBarClickedHandler: whole pixels.
window.getScreenWidth = () => window.innerWidth;

// DashboardClock: the browser's time zone id (IANA), passed to TimeZoneInfo.
window.getUserTimeZone = () => Intl.DateTimeFormat().resolvedOptions().timeZone;

// VersionControl: the screen dictionaries DictionaryService keeps as "dictionary_{screenCode}".
window.removeDictionaryKeys = () => {
    Object.keys(window.localStorage)
        .filter(key => key.startsWith('dictionary_'))
        .forEach(key => window.localStorage.removeItem(key));
};

// Home "Download Database": downloads each file kept in the caches named "SqliteWasmHelper"
// (the POS store's browser copy, which VersionControl keeps when it clears the caches).
window.downloadDatabaseBackup = async () => {
    for (const cacheName of await caches.keys()) {
        if (!cacheName.includes('SqliteWasmHelper')) continue;
        const cache = await caches.open(cacheName);
        for (const request of await cache.keys()) {
            const response = await cache.match(request);
            downloadBlob(await response.blob(), new URL(request.url).pathname.split('/').pop() || cacheName);
        }
    }
};

function osName() {
    const agent = navigator.userAgent;
    if (/Android/i.test(agent)) return 'Android';
    if (/iPhone|iPad|iPod/i.test(agent)) return 'iOS';
    if (/Windows/i.test(agent)) return 'Windows';
    if (/Mac OS X|Macintosh/i.test(agent)) return 'Mac';
    if (/Linux|X11/i.test(agent)) return 'Linux';
    return '';
}

// Home: "Windows", "Mac", "Linux" or "Android" pick the print manager installer; anything else
// falls back to the Windows one.
window.getPlatform = () => osName();

// SuptTickets: the browser and system names sent with a support ticket.
window.browserInterop = {
    getBrowserName: () => {
        const agent = navigator.userAgent;
        if (/Edg\//.test(agent)) return 'Edge';
        if (/OPR\//.test(agent)) return 'Opera';
        if (/Firefox\//.test(agent)) return 'Firefox';
        if (/Chrome\/|Chromium\//.test(agent)) return 'Chrome';
        if (/Safari\//.test(agent)) return 'Safari';
        return 'Unknown';
    },
    getOSName: () => osName() || 'Unknown'
};
