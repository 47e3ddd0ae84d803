// Live chat link (LiveChat.ascx): an online link opens its chat page in a popup of the size that
// the control's hidWidth and hidHeight fields give.
(function () {
    function init() {
        var links = document.querySelectorAll('a.torvalor-livechat-link.online');
        for (var i = 0; i < links.length; i++) {
            links[i].onclick = function () {
                var width = this.parentNode.querySelector('input[id$="hidWidth"]').value;
                var height = this.parentNode.querySelector('input[id$="hidHeight"]').value;
                window.open(this.href, 'TorvaLorLiveChat', 'width=' + width + ',height=' + height + ',resizable=yes,scrollbars=yes');
                return false;
            };
        }
    }
    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', init); else init();
})();
