// The browser side of dpage. dpage.ShowDialog queues showdialog(dialog, urls, buttons); each
// argument is a "$"-separated list read by position.
//   dialog:  title $ url of the page to show $ width $ height $ 1 to cover the parent page $ flag
//   urls:    css $ html template $ button background $ title-bar background $ wait image $
//   buttons: True to show the OK button $ client id of the hidden confirm button
// OK closes the dialog and clicks the hidden confirm button, so the server raises Confirm. The
// close control (×) closes the dialog; a page shown in it that holds a dcontent posts back then.
function showdialog(dialog, urls, buttons) {
    var d = dialog.split('$'), u = urls.split('$'), b = buttons.split('$');
    var css = document.createElement('link');
    css.rel = 'stylesheet';
    css.href = u[0];
    document.getElementsByTagName('head')[0].appendChild(css);

    var template = new XMLHttpRequest();
    template.open('GET', u[1]);
    template.onload = function () {
        var holder = document.createElement('div');
        holder.innerHTML = template.responseText;
        document.body.appendChild(holder);
        var part = function (name) { return holder.querySelector('.dpage-' + name); };
        var box = part('dialog'), frame = part('frame'), ok = part('ok');
        if (d[4] != '1') part('cover').style.display = 'none';
        box.style.width = d[2] + 'px';
        box.style.height = d[3] + 'px';
        box.style.margin = (-d[3] / 2) + 'px 0 0 ' + (-d[2] / 2) + 'px';
        part('title').style.backgroundImage = 'url(' + u[3] + ')';
        part('caption').textContent = d[0];
        ok.style.backgroundImage = 'url(' + u[2] + ')';
        if (b[0] != 'True') ok.style.display = 'none';
        frame.style.backgroundImage = 'url(' + u[4] + ')';
        frame.onload = function () { frame.style.backgroundImage = 'none'; };
        frame.src = d[1];

        // Hidden, not removed, so that a post of the page inside still goes through.
        var close = function () { holder.style.display = 'none'; };
        ok.onclick = function () {
            close();
            document.getElementById(b[1]).click();
        };
        part('close').onclick = function () {
            close();
            if (frame.contentWindow && frame.contentWindow.dcontentClose) frame.contentWindow.dcontentClose();
        };
    };
    template.send();
}
