// The browser side of dmessage. ShowAlert and ShowConfrim queue showinfo(dialog, urls, buttons);
// each argument is a "$"-separated list read by position.
//   dialog:  title $ the message, or the url of confirm.html $ width $ height $ 1 $ 1 for a text message, 0 for a page url
//   urls:    css $ html template $ button background $ title-bar background $ wait image $
//   buttons: False for an alert, True for a confirm $ id of the hidden OK button $ id of the hidden close button
// An alert's OK and × only close it. A confirm's OK clicks the hidden OK button (the server
// raises WindowConfirm); its Cancel and × click the hidden close button (WindowCancel).
function showinfo(dialog, urls, buttons) {
    var d = dialog.split('$'), u = urls.split('$'), b = buttons.split('$'), confirm = b[0] == 'True';
    var style = document.createElement('link');
    style.rel = 'stylesheet';
    style.href = u[0];
    document.getElementsByTagName('head')[0].appendChild(style);

    var request = new XMLHttpRequest();
    request.open('GET', u[1]);
    request.onload = function () {
        var holder = document.body.appendChild(document.createElement('div'));
        holder.innerHTML = request.responseText;
        function find(name) { return holder.querySelector('.dmessage-' + name); }
        var body = find('body'), inputs = holder.getElementsByTagName('input');
        find('cover').style.display = d[4] == '1' ? '' : 'none';
        find('dialog').style.cssText += ';width:' + d[2] + 'px;height:' + d[3] + 'px;margin:' + (-d[3] / 2) + 'px 0 0 ' + (-d[2] / 2) + 'px';
        find('title').style.backgroundImage = 'url(' + u[3] + ')';
        find('caption').textContent = d[0];
        if (d[5] == '1') body.textContent = d[1];
        else {
            var page = body.appendChild(document.createElement('iframe'));
            page.style.backgroundImage = 'url(' + u[4] + ')';
            page.onload = function () { page.style.backgroundImage = 'none'; };
            page.src = d[1];
        }
        for (var i = 0; i < inputs.length; i++) inputs[i].style.backgroundImage = 'url(' + u[2] + ')';
        if (!confirm) find('cancel').style.display = 'none';

        function answer(id) {
            document.body.removeChild(holder);
            if (confirm) document.getElementById(id).click();
        }
        find('ok').onclick = function () { answer(b[1]); };
        find('cancel').onclick = find('close').onclick = function () { answer(b[2]); };
    };
    request.send();
}
