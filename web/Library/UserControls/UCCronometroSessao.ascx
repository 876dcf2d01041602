<%@ Control Language="C#" AutoEventWireup="true" Inherits="Configuracoes.Library.UserControls.UCCronometroSessao" %>
<span class="cronometro">Sessão expira em <span id="<%= ClientID %>_tempo"></span></span>
<script type="text/javascript">
(function () {
    var fim = new Date().getTime() + <%= Session.Timeout %> * 60000, el = document.getElementById('<%= ClientID %>_tempo');
    function mostra() {
        var s = Math.max(0, Math.floor((fim - new Date().getTime()) / 1000));
        el.innerHTML = Math.floor(s / 60) + ':' + ('0' + s % 60).slice(-2);
        if (s > 0) setTimeout(mostra, 1000);
    }
    mostra();
})();
</script>
