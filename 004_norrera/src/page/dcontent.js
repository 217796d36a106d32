// The browser side of dcontent, in the page that a dpage dialog shows. dcontent registers
// init(id) with the id of its hidden button; the dialog's close control (×) calls
// dcontentClose, which clicks that button, so the page posts back and its server raises PageClose.
function init(id) {
    window.dcontentClose = function () {
        document.getElementById(id).click();
    };
}
